using System;

namespace Draravo
{
	public class AccountObj : IComparable<AccountObj>
		{
			// konstruktorn, anges främst för att initiera; annars görs initieringen med properties
			public AccountObj(string accountId, string objId = null)
			{
				this.AccountId = accountId;
				this.ObjId = objId;
			}
			public string AccountId
			{
				get;
				set;
			}
			public string ObjId
			{
				get;
				set;
			}

			// metoden som jämför två AccountObj, för att sortera
			public int CompareTo(AccountObj other)
			{
				// Keys order by account first, then by object within the same account.
				if (this.AccountId == other.AccountId)
				{
					if (this.ObjId == null)
					{
						if (other.ObjId == null)
						{
							return 0; // identiska
						}
						// konto utan objekt sorteras först.
						return -1; // denna först
					}
					// When this object is set and the other is null, string comparison places this
					// one after the other. This keeps objectless accounts first.
					return this.ObjId.CompareTo(other.ObjId); // eller andra först
				}
				return this.AccountId.CompareTo(other.AccountId);
			}


			// metoden som sätter sträng på accountobj
			public override string ToString()
			{
				if (this.ObjId == null)
				{
					return this.AccountId;
				}
				// The dot separates account and object in the text form.
				return this.AccountId + "." + this.ObjId;
			}
		}
}
