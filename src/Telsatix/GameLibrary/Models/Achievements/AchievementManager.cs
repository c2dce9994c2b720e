/*
 * Tracks which achievement definitions have been earned and, in Init, wires each definition not
 * yet earned to the event that could earn it: an activity count, another achievement being earned,
 * or an observable property on the game model. Each callback passes the current value to
 * TryAchieve and removes itself once the threshold is met. Achieve records the element and then
 * notifies observers, which is how combined achievements learn that one of their parts was earned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telsatix.GameLibrary;
using Telsatix.GameLibrary.Models.Defs;
using Telsatix.GameLibrary.Models.Defs.Achievements;

namespace Telsatix.GameLibrary.Models.Achievements
{
	public class AchievementManager : __AchievementManager
	{
		private WeakAction<DefRoot<AchievementDef>.Ref> observers = new WeakAction<DefRoot<AchievementDef>.Ref>();

		public AchievementManager()
		{
			achievedElements = new SerializableHashSet<DefRoot<AchievementDef>.Ref>();
		}

		/// <summary>
		/// Definitions already in the achieved set are skipped, so calling Init after loading saved
		/// data registers only the open ones. A definition of an unknown type throws.
		/// </summary>
		public void Init(object rootModel, ActivityCounter counter, IEnumerable<DefRoot<AchievementDef>.Ref> achievements)
		{
			foreach (var element in achievements) {
				if (IsAchieved(element)) {
					continue;
				}
				logger.LogDebug("register {0}", element.id);
				var def = element.value;
				if (def is ActivityAchievementDef) {
					HandleAchievement(def as ActivityAchievementDef, counter);
				}
				else if (def is CombinedAchievementDef) {
					HandleAchievement(def as CombinedAchievementDef);
				}
				else if (def is ModelAchievementDef) {
					HandleAchievement(def as ModelAchievementDef, rootModel);
				}
				else if (def is UserDefinedAchievementDef) {
					HandleAchievement(def as UserDefinedAchievementDef);
				}
				else {
					throw new Exception("invalid achievement");
				}
			}
		}

		#region Achievements
		private static Logger logger
		{
			get { return Logging.GetLogger("root.game_library.models.achievements"); }
		}

		public bool IsAchieved(DefRoot<AchievementDef>.Ref element)
		{
			return achievedElements.Contains(element);
		}

		public void Achieve(DefRoot<AchievementDef>.Ref element)
		{
			// The element is added before observers run, so any observer that asks IsAchieved
			// already sees it as earned.
			achievedElements.Add(element);
			observers.Invoke(element);
			logger.LogDebug("achieve: {0}", element.id);
		}

		public bool TryAchieve(AchievementDef element, float currentValue)
		{
			logger.LogDebug("try achieve: {0}", element.id);
			// For example, a reference value of 10 is met by a current value of 10 but not by 9.5.
			if (currentValue >= element.GetReferenceValue()) {
				Achieve(element);
				return true;
			}
			return false;
		}

		protected virtual void HandleAchievement(UserDefinedAchievementDef achievement)
		{
		}

		protected void HandleAchievement(ActivityAchievementDef def, ActivityCounter counter)
		{
			Action<int> action = null;
			// The lambda refers to action so that it can unobserve itself. Unobserve receives a
			// new Activity from def.activity, which matches the observed key by value.
			action = (val) => {
				logger.LogDebug("handle activity: {0}", val);
				if (TryAchieve(def, val)) {
					counter.Unobserve(this, def.activity, action);
				}
			};
			counter.Observe(this, def.activity, action);
		}

		protected void HandleAchievement(CombinedAchievementDef def)
		{
			Action<DefRoot<AchievementDef>.Ref> action = null;
			action = (achieved) => {
				if (def.achievements.Contains(achieved) && TryAchieve(def, def.GetCurrentValue(this))) {
					observers.Remove(this, action);
				}
			};
			observers.Add(this, action);
		}

		protected void HandleAchievement(ModelAchievementDef def, object target)
		{
			var path = new Queue<string>(def.targetPaths);
			var terminal = target;
			// Each path segment except the last is resolved by taking the first public member of
			// that name and then reading a field or property or calling a parameterless method.
			// For the path a, b, c this resolves a and then b, and leaves c for observation.
			while (path.Count > 1) {
				var name = path.Dequeue();
				var member = terminal.GetType().GetMember(name)[0];
				if (member is FieldInfo) {
					terminal = (member as FieldInfo).GetValue(terminal);
				}
				else if (member is PropertyInfo) {
					terminal = (member as PropertyInfo).GetValue(terminal, null);
				}
				else if (member is MethodInfo) {
					terminal = (member as MethodInfo).Invoke(terminal, null);
				}
				else {
					throw new Exception("invalid member");
				}
			}

			var flags = BindingFlags.Public |
				BindingFlags.NonPublic |
				BindingFlags.Instance;
			IObservable observationTarget = null;
			Action<object> act = null;
			act = (x) => {
				if (TryAchieve(def, def.ConvertValue(x))) {
					observationTarget.Unobserve(this, act);
				}
			};

			var member1 = terminal.GetType().GetMember(path.Peek())[0];
			if (member1 is FieldInfo) {
				throw new NotImplementedException("field observing is not supported yet.");
			}
			else if (member1 is PropertyInfo) {
				// The last segment must be a property that carries ObservableAttribute. The
				// attribute's observation string names a public or non-public instance field
				// holding the IObservable to watch, the way __ActivityCounter.counters names its
				// protected __counters field.
				var observable = member1.GetCustomAttributes(typeof(ObservableAttribute), true).FirstOrDefault() as ObservableAttribute;
				if (observable != null) {
					logger.LogDebug(observable.observation);
					var obj = terminal.GetType().GetField(observable.observation, flags).GetValue(terminal);
					observationTarget = obj as IObservable;
					observationTarget.Observe(this, act);
				}
				else {
					throw new Exception("Observable Attribute is required.");
				}
			}
			else if (member1 is MethodInfo) {
				throw new NotImplementedException("method observing is not supported yet.");
			}
		}
		#endregion
	}
}
