/*
 * Counts a duration down in Update by Time.deltaTime, raising TimerStart on start and TimerTick on
 * each running frame. TimerStop is raised once the time runs out or StopTimer is called. Only one
 * countdown runs at a time.
 */
using System;
using UnityEngine;

public class Timer : MonoBehaviour {
	private bool isRunning;
	private float timeToStop; // [sec]

	/**
	 * タイマーをスタートしたときに呼ばれる
	 */
	public event EventHandler TimerStart;

	/**
	 * タイマーが動いている間呼ばれる
	 */
	public event EventHandler TimerTick;

	/**
	 * タイマーが停止したときに呼ばれる
	 */
	public event EventHandler TimerStop;
	
	/**
	 * 現在タイマーが動いているか。
	 */
	public bool IsRunning { get { return isRunning; } }

	/**
	 * IsRunning の反対
	 */
	public bool IsStopped { get { return !isRunning; } }

	/**
	 * 停止までの時間。
	 * まだ動いている場合のみ有効。
	 */
	public float TimeToStop { get { return timeToStop; } }

	/**
	 * タイマー動作中の処理。
	 */
	private void Update() {
		if(isRunning) {
			// The check comes before the decrement, so the stop fires one frame after the time
			// reaches zero. For example, 0.05 s at 0.02 s frames ticks three times and stops on
			// the fourth frame. A duration of 0 stops on the first Update with no tick.
			if(timeToStop <= 0.0f) {
				isRunning = false;
				OnTimerStop(EventArgs.Empty);
			}
			else {
				OnTimerTick(EventArgs.Empty);
			}
			// Still runs on the stopping frame, so TimeToStop drops below zero after a natural
			// stop.
			timeToStop -= Time.deltaTime;
		}
	}

	/**
	 * タイマーをスタートする。
	 * 1つのインスタンスにつき動いているタイマーは1つのみ。
	 * すでに動いているタイマーがある場合は何もしない。
	 * @return スタートできたら true、できなかったら false
	 */
	public bool StartTimer(float duration) {
		if(!isRunning) {
			timeToStop = duration;
			isRunning = true;
			OnTimerStart(EventArgs.Empty);
			return true;
		}
		return false;
	}

	/**
	 * 現在動いているタイマーがあれば止める。
	 * 動いているタイマーがなければ何もしない。
	 */
	public void StopTimer() {
		if(isRunning) {
			isRunning = false;
			timeToStop = 0.0f;
			OnTimerStop(EventArgs.Empty);
		}
	}

	/**
	 * TimerStart発火
	 */
	protected virtual void OnTimerStart(EventArgs e) {
		if(TimerStart != null) {
			TimerStart(this, e);
		}
	}

	/**
	 * TimerTick発火
	 */
	protected virtual void OnTimerTick(EventArgs e) {
		if(TimerTick != null) {
			TimerTick(this, e);
		}
	}

	/**
	 * TimerStop発火
	 */
	protected virtual void OnTimerStop(EventArgs e) {
		if(TimerStop != null) {
			TimerStop(this, e);
		}
	}
}
