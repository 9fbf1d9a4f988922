/*
 * Holds eight value banks plus an optional single selected bank, saves each change through the
 * data repository and raises Changed afterwards. Assigning DataRepository restores every bank's
 * type and then the selection. Bank operations take an index, and -1 (OneAndOnlyBankIndex)
 * addresses the selected bank instead of an array slot.
 */
using System;
using CyraNor;

namespace LanraRio
{
	public class ValuesBanksCollection
	{
		const int ValuesCount = 8;
		
		public event Action Changed;
		
		public ValueBank[] Banks;
		
		IDataRepository dataRepository;
		
		public IDataRepository DataRepository {
			set {
				dataRepository = value;
				GetBanksValuesTypesFromDataRepository ();
			}
		}
		
		public ValueBank OneAndOnlyBank { get; set; }
		public int OneAndOnlyBankIndex = -1;
		
		public ValuesBanksCollection ()
		{
			Banks = new ValueBank[ValuesCount];
			for (int i = 0; i < ValuesCount; i++)
			{
				Banks [i] = new ValueBank (i);
			}
			OneAndOnlyBank = null;
		}
		
		void GetBanksValuesTypesFromDataRepository ()
		{
			for (int i = 0; i < ValuesCount; i++)
			{
				dataRepository.GetBankValueType (Banks [i]);
			}
			dataRepository.GetOneAndOnlyBank (this);
		}
		
		public string OneAndOnlyBankId {
			get {
				return "BankOneAndOnly";
			}
		}
		
		public int EmptyOneAndOnlyBankValue = -1;
		
		/// <summary>
		/// Maps the selection to a storable int: the selected bank's index, or -1 for none. Any
		/// other value assigned here indexes Banks, so it must lie between 0 and 7.
		/// </summary>
		public int OneAndOnlyBankValue {
			get {
				if (OneAndOnlyBank != null)
					return OneAndOnlyBank.Index;
				else
					return EmptyOneAndOnlyBankValue;
			}
			set {
				if (value != EmptyOneAndOnlyBankValue)
				{
					OneAndOnlyBank = Banks [value];
				} else
				{
					OneAndOnlyBank = null;
				}
			}
		}
		
		void SaveBankValue (ValueBank valueBank)
		{
			dataRepository.SaveBankValueType (valueBank);
		}
		
		/// <summary>
		/// For example, index 3 returns Banks[3], while index -1 returns whichever bank is
		/// selected.
		/// </summary>
		ValueBank GetValueBank (int bankIndex)
		{
			if (bankIndex == OneAndOnlyBankIndex)
			{
				return OneAndOnlyBank;
			}
			
			return Banks [bankIndex];
		}
		
		public void SetEmpty (int bankIndex)
		{
			var bank = GetValueBank (bankIndex); 
			bank.SetEmpty ();
			
			SaveBankValue (bank);
			
			FireChanged ();
		}
		
		public bool IsEmpty (int bankIndex)
		{
			return GetValueBank (bankIndex).Empty;
		}
		
		public StatusValueType GetValueType (int bankIndex)
		{
			return GetValueBank (bankIndex).ValueType;
		}
		
		public void SetValueType (int bankIndex, StatusValueType statusValueType)
		{
			var bank = GetValueBank (bankIndex);
			bank.SetValueType (statusValueType);
			
			SaveBankValue (bank);
			
			FireChanged ();
		}
		
		/// <summary>
		/// Passing -1 clears the selection, and any other index selects that bank; for example,
		/// choosing bank 5 stores 5.
		/// </summary>
		public void ChangeOneAndOnlySelection (int bankIndex)
		{
			if (bankIndex == OneAndOnlyBankIndex)
			{
				SetEmptyOneAndOnlyBank ();
			} else
			{
				SetAsOneAndOnlyBank (bankIndex);
			}
			
			FireChanged ();
		}
		
		void SetAsOneAndOnlyBank (int bankIndex)
		{
			OneAndOnlyBank = GetValueBank (bankIndex);
			// The repository reads OneAndOnlyBankValue, so the bank must be assigned first.
			dataRepository.SaveOneAndOnlyBank (this);
		}
		
		void SetEmptyOneAndOnlyBank ()
		{
			OneAndOnlyBank = null;
			dataRepository.SaveOneAndOnlyBank (this);
		}
		
		public bool IsOneAndOnlyBankSelected {
			get {
				return OneAndOnlyBank != null;
			}
		}
		
		void FireChanged ()
		{
			if (Changed != null)
			{
				Changed ();
			}
		}
	}
}
