/*
 * Builds a table of part information keyed by definition id from every CustomizeDef except
 * AbilityDef, and serves lookups from it. Each entry derives its part type, unlocking achievement
 * and an item flag from the definition's unlock condition. CanUse combines these with the debug
 * flag and PNetHelper state, and SetToBikeConfig applies the part to a BikeConfig.
 */
using UnityEngine;
using System.Collections;
using Telsatix.GameLibrary.Models.Defs;
using Models.Defs;

/**
 * バイクのパーツに関する情報.
 */
public class BikePartInfo {

	/**
	 * 全てのバイトパーツをアンロックされた状態にする
	 * この値をセットしてからバイトパーツを参照すれば、
	 * CanUseは常にtrueになる。
	 * PlatformGameSceneのデバッグボタンから操作可能だが、
	 * 一度trueにしたらゲーム終了するまでtrueにしておきたいので、
	 * その安全のためPlatformGameSceneからは操作できないようにしておいた。
	 */
	public static bool allBikePartsUnlocked;
	
	private BikePartType partType;
	private AchievementType achievementType;
	private int price;

	private string displayName;
	private string[] description;

	/// <summary>
	/// Filled once by the static constructor and not changed afterwards. CanUseBikePart looks
	/// entries up by the BikePartType name, so it finds only parts whose definition id equals that
	/// name.
	/// </summary>
	static Hashtable _infos;

	static BikePartInfo() {
		_infos = new Hashtable();

		foreach(var definition in DefRoot<CustomizeDef>.GetAll()) {
			if(definition.value is AbilityDef) {
				continue;
			}
			// Hashtable.Add throws on a duplicate id, which makes the type initializer fail, so
			// every later use of this class throws.
			_infos.Add(definition.id, new BikePartInfo(definition.value));
		}
	}

	private BikePartInfo(CustomizeDef customize) {
		this.partType = (BikePartType)customize.partId;

		if(customize.unlock is AchievementCondition) {
			AchievementCondition achievementCondition = (customize.unlock as AchievementCondition);
			// Enum.Parse throws when target is not an AchievementType member name.
			achievementType = (AchievementType)System.Enum.Parse(typeof(AchievementType), achievementCondition.target);
		}
		else {
			achievementType = AchievementType.None;
		}

		//とりあえずこれのみ
		if(customize.unlock is ItemCondition) {
			// Price acts only as a flag: 1 sends CanUse to the item-quantity check, and 0 sends it
			// to the achievement check.
			price = 1;
		}
		else {
			price = 0;
		}

		this.displayName = customize.name;
		this.description = new string[] {
			customize.GetTypeString(),
			string.Empty,
			string.Empty,
		};
	}

	/**
	 * パーツの種類を返す。
	 */
	public BikePartType PartType { get { return partType; } }

	/**
	 * パーツに関する情報を返す。
	 */
	public static BikePartInfo GetInfo(string keyName) {
		// Returns null for an unknown key, since the Hashtable indexer yields null instead of
		// throwing.
		return (BikePartInfo)_infos[keyName];
	}

	/**
	 * パーツが使用可能な状態になっているかどうかを返す
	 * 例えば次のような状態
	 * ・上部のアチーブメントで解放するパーツで、かつそのアチーブメントが解放されていない
	 * ・1回分でも使用するアイテムを所持しておらず、所持数１以上の時にしか採用されない現状の仕様
	 */
	public static bool CanUseBikePart(BikePartType part) {
		BikePartInfo info = BikePartInfo.GetInfo(part.ToString());
		return info != null && info.CanUse;
	}

	/**
	 * パーツを解放するのに必要なアチーブメントの種類を返す
	 */
	public AchievementType Achievement { get { return achievementType; } }

	/**
	 * 表示用の名称を返す.
	 */
	public string DisplayName { get { return displayName; } }

	/**
	 * 説明文を返す.<br>
	 * 1行目に特性、2行目と3行目に性能関連の説明
	 */
	public string[] Description { get { return description; } }

	/**
	 * パーツを特定するためのシリアルナンバーを返す。
	 */
	public string GetSerialNumber() {
		return BikeHelper.ToSerialNumber(partType);
	}

	/**
	 * このパーツが使えるかどうかを返す
	 */
	public bool CanUse {
		get {
			//デバッグ用。終了まで常にtrueにしたいのでPlatformGameSceneからいじれない。
			if(allBikePartsUnlocked) {
				return true;
			}
			
			// アチーブメントで解錠する場合
			if(price <= 0) {
				// A part with no achievement condition is usable at once; otherwise its
				// achievement must be unlocked.
				return
					achievementType == AchievementType.None ||
					PNetHelper.IsAchievementUnlocked(achievementType)
					;
			}
			// アイテムを消費する場合
			else {
				//消費数は規定の使用数の１として扱う
				return 0 < PNetHelper.GetQuantityOfItem(BikeHelper.ToItemType(partType));
			}
		}
	}
	
	/**
	 * BikeConfigインスタンスに、情報オブジェクトが持つ性能値を適用する.
	 */
	public void SetToBikeConfig(BikeConfig config) {
		// A part in none of the three categories leaves config unchanged.
		if(BikeHelper.IsBody(partType)) {
			config.BodyType = BikeHelper.BodyFromSerialNumber(GetSerialNumber());
		}
		else if(BikeHelper.IsTire(partType)) {
			config.TireType = BikeHelper.TireFromSerialNumber(GetSerialNumber());
		}
		else if(BikeHelper.IsWheel(partType)) {
			config.WheelType = BikeHelper.WheelFromSerialNumber(GetSerialNumber());
		}
	}
}
