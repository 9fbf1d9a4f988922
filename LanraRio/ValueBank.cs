/*
 * One bank slot that either shows a status value type or is empty, converting to one int for
 * storage: -1 means empty, and any other number is the type.
 */
using System;
using CyraNor;

namespace LanraRio
{
	public class ValueBank
	{
		public const int EmptyValue = -1;
		
		public int Index { get; set; }
		public bool Empty { get; set; }
		public StatusValueType ValueType { get; set; }
		
		/// <summary>
		/// A new bank shows the type whose number equals its index; for example, bank 2 shows type
		/// 2 under key Bank2.
		/// </summary>
		public ValueBank (int index)
		{
			Index = index;
			Empty = false;
			ValueType = (StatusValueType)index;
		}
		
		public void SetValueTypeKey (int valueType)
		{
			if (valueType == EmptyValue)
			{
				SetEmpty ();
			} else
			{
				SetValueType ((StatusValueType)valueType);
			}
		}
		
		public int GetValueTypeKey ()
		{
			if (Empty)
				return EmptyValue;
			else
				return (int)ValueType;
		}
		
		public void SetValueType (StatusValueType statusValueType)
		{
			ValueType = statusValueType;
			Empty = false;
		}
		
		public void SetEmpty ()
		{
			// ValueType is left unchanged.
			Empty = true;
		}
		
		public string BankId {
			get {
				return "Bank" + Index.ToString ();
			}
		}
	}
}
