/*
 * Extends the status values collection with alarm thresholds and connections to other objects. It
 * re-raises each value's alarm state change as a single event tagged with the value type.
 * Assigning a repository loads alarm base values, assigning a configuration reapplies it whenever
 * it changes, and board PID availability changes are forwarded to the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyraNor;

namespace LanraRio
{
	public class EngineValuesCollection : StatusValuesCollection
	{
		public event Action<StatusValueType> AlarmActiveChanged;
		
		IDataRepository dataRepository;
		Configuration configuration;
		Board board;
		
		public IDataRepository DataRepository {
			set {
				dataRepository = value;
				GetAlarmValuesFromDataRepository ();
			}
		}
		
		public Configuration Configuration {
			set {
				configuration = value;
				// Subscribes and applies the settings immediately, so values match both now and
				// after every later change.
				configuration.Changed += HandleConfiguartionChanged;
				SetUserConfiguration (configuration);
			}
		}
		
		void HandleConfiguartionChanged ()
		{
			SetUserConfiguration (configuration);
		}
		
		public Board Board {
			set {
				board = value;
				board.PIDAvailabilityChanged += HandlePIDAvailabilityChanged;
			}
		}
		
		void HandlePIDAvailabilityChanged ()
		{
			SetPIDAvailability (board.PIDAvailability);
		}
		
		public EngineValuesCollection () : base ()
		{
			// Subscribes only to values that already exist once the base constructor has run.
			foreach (var statusValueType in StatusValues.Keys)
			{
				StatusValues [statusValueType].AlarmActiveChanged += HandleAlarmActiveChanged;
			}
		}

		void HandleAlarmActiveChanged (StatusValueType statusValueType)
		{
			if (AlarmActiveChanged != null)
			{
				AlarmActiveChanged (statusValueType);
			}
		}
		
		void GetAlarmValuesFromDataRepository ()
		{
			foreach (var statusValueType in StatusValues.Keys)
			{
				dataRepository.GetAlarmBaseValue (StatusValues [statusValueType]);
			}
		}
		
		public float GetBaseValueAlarm (StatusValueType statusValue)
		{
			return StatusValues [statusValue].AlarmBaseValue;
		}
		
		/// <summary>
		/// Sets AlarmValue on the value, then persists the value through SaveAlarmBaseValue.
		/// </summary>
		public void SaveValueAlarm (StatusValueType statusValueType, float alarmValue)
		{
			StatusValues [statusValueType].AlarmValue = alarmValue;
			dataRepository.SaveAlarmBaseValue (StatusValues [statusValueType]);
		}
		
		public List<StatusValue> GetValuesOrderedByLabel ()
		{
			// Sorts on every call; indexes passed to GetValueOrderedByLabel refer to this label
			// order, and an index out of range throws.
			return StatusValues.Values.OrderBy (v => v.Label).ToList ();
		}
		
		public StatusValue GetValueOrderedByLabel (int orderIndex)
		{
			return GetValuesOrderedByLabel () [orderIndex];
		}
	}
}
