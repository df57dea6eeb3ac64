/*
 * Builds ledger views of the selected company from its database context: locked periods from LAS,
 * vouchers from KONTER rows grouped by Rekar, Serie and Vernr, and named account groups from
 * KONTOGRUPP. Each collection fills its sorted cache through Load on first use, reading through
 * _api.Context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PotensDatabase;

namespace Draravo
{
    /// <summary>
    /// A locked period, from Start to End.
    /// </summary>
    public class Lock : DraravoObject
    {
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
        public bool Locked { get; private set; }
        public string LockedBy { get; private set; }
        public DateTime LockedDate { get; private set; }

        public Lock(VelveNia api, FendafenDatabase.LAS las) : base(api)
        {
            Start = las.Fromdat;
            End = las.Tomdat;
            Locked = las.Last;
            LockedBy = las.Lastav;
            LockedDate = las.Lastdat;
        }
    }

    public class LockCollection : DraravoCollection<DateTime, Lock>
    {
        public LockCollection(VelveNia api) : base(api)
        {
        }

        protected override void Load(IDictionary<DateTime, Lock> cache)
        {
            foreach (var las in _api.Context.LAS)
            {
                // Keyed by start date, so two locks starting the same day make Add throw.
                cache.Add(las.Fromdat, new Lock(_api, las));
            }
        }

        /// <summary>
        /// The lock that covers the date, or null.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("TheItem")]
        public new Lock this[DateTime datum]
        {
            get
            {
                // Scans in start-date order and returns the first lock whose inclusive range holds
                // the date, so with overlapping locks the earliest-starting one wins.
                foreach (var l in this)
                {
                    if (l.Start <= datum && datum <= l.End)
                    {
                        return l;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Verifikation: a voucher and its rows, in row order.
    /// </summary>
    public class JournalEntry : DraravoObject
    {
        public RSV Id { get; private set; }
        public DateTime Date { get; private set; }
        public List<LedgerEntry> LedgerEntries { get; private set; }

        public JournalEntry(VelveNia api, RSV id, IEnumerable<KONTER> rows) : base(api)
        {
            Id = id;
            LedgerEntries = new List<LedgerEntry>();
            // Sorting by Radnr keeps LedgerEntries in the voucher's row order whatever order the
            // database returned the rows in.
            foreach (var k in rows.OrderBy(k => k.Radnr))
            {
                LedgerEntries.Add(new LedgerEntry(api, this, k));
            }
            // The voucher's date is its first row's Verdatum; a group from JournalCollection's
            // grouping always has at least one row.
            Date = LedgerEntries[0].Verdatum;
        }
    }

    /// <summary>
    /// The company's vouchers in Rekar, Serie, Vernr order.
    /// </summary>
    public class JournalCollection : DraravoCollection<RSV, JournalEntry>
    {
        public JournalCollection(VelveNia api) : base(api)
        {
        }

        protected override void Load(IDictionary<RSV, JournalEntry> cache)
        {
            // AsEnumerable makes the grouping run in memory over all KONTER rows; each group's key
            // is the RSV built from Rekar, Serie and Vernr.
            foreach (var rows in _api.Context.KONTER.AsEnumerable().GroupBy(k => new RSV(k.Rekar, k.Serie, k.Vernr)))
            {
                cache.Add(rows.Key, new JournalEntry(_api, rows.Key, rows));
            }
        }
    }

    /// <summary>
    /// A named group of accounts.
    /// </summary>
    public class AccountAggregation : DraravoObject, IEnumerable<Account>
    {
        private readonly AccountSet _accounts;

        public string Name { get; private set; }

        public AccountAggregation(VelveNia api, FendafenDatabase.KONTOGRUPP kontogrupp) : base(api)
        {
            Name = kontogrupp.Namn;
            // Enumeration goes straight to this AccountSet, built once from the group's Konton
            // text.
            _accounts = new AccountSet(api, kontogrupp.Konton);
        }

        #region IEnumerable<Account> Members
        public IEnumerator<Account> GetEnumerator()
        {
            return _accounts.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }

    public class AccountAggregationCollection : DraravoCollection<string, AccountAggregation>
    {
        public AccountAggregationCollection(VelveNia api) : base(api)
        {
        }

        protected override void Load(IDictionary<string, AccountAggregation> cache)
        {
            foreach (var kontogrupp in _api.Context.KONTOGRUPP)
            {
                // Keyed by group name, so two groups with the same name make Add throw.
                cache.Add(kontogrupp.Namn, new AccountAggregation(_api, kontogrupp));
            }
        }
    }
}
