/*
 * Opens one company's accounting database from a folder tree and exposes its fiscal years,
 * accounts, ledgers, invoices and documents as in-memory objects. SetCompany must run first. It
 * orders the fiscal years by start date and picks the primary year by date, and only then swaps in
 * the new context and builds the collections. Each collection holds the VelveNia instance and
 * reads data through its Context. Account balances and the invoice filters of payable and
 * receivable accounts depend on the primary year stored on that context. Ledger entries,
 * documents, payables and receivables load lazily and are cached per selected company, while cost
 * units load eagerly. RSV and RSVR are value keys with field-by-field equality and ordering.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Draravo.CommonTypes;

namespace Draravo
{
    /// <summary>
    /// The accounting API. The folder given holds a folder per company, named by its id, with the
    /// company's database, company.db, and its documents.
    /// </summary>
    public class VelveNia : IVelveNia
    {
        /// <summary>
        /// Root folder that holds the per-company folders; SetCompany joins it with the company id.
        /// </summary>
        private readonly string _companiesDirectory;
        /// <summary>
        /// Sorted by start date ascending, as SetCompany builds it; LastCoveredDate and
        /// FindFiscalYear depend on that order. It stays null until a company has been selected.
        /// </summary>
        private List<FiscalYear> _fiscalYears;
        /// <summary>
        /// Lazy cache for AllLedgerEntries; SetCompany resets it to null so it is rebuilt from the
        /// new context.
        /// </summary>
        private List<LedgerEntry> _allLedgerEntries;
        /// <summary>
        /// Lazy cache for Documents, reset by SetCompany in the same way.
        /// </summary>
        private List<Document> _documents;

        /// <summary>
        /// Only stores the path and opens nothing; Context and every collection stay null until
        /// SelectCompany or SetCompany is called.
        /// </summary>
        public VelveNia(string companiesDirectory)
        {
            _companiesDirectory = companiesDirectory;
        }

        public void SelectCompany(String companyId, DateTime date)
        {
            SetCompany(new Company(companyId), date);
        }

        /// <summary>
        /// Opens the company's database; the fiscal year that holds the date becomes the primary
        /// one. A date in no fiscal year throws, and the company selected before stays.
        /// </summary>
        public void SetCompany(Company company, DateTime date)
        {
            // With a root "companies" and id "42", the database opened is companies/42/company.db.
            string companyDirectory = Path.Combine(_companiesDirectory, company.Id);
            var context = new DraravoContext(Path.Combine(companyDirectory, "company.db"));
            var fiscalYears = new List<FiscalYear>();
            FiscalYear previousYear = null;
            // Ordering by Startdat lets each FiscalYear receive the year before it; the first one
            // gets null as its predecessor.
            foreach (var rakenskapsar in context.RAKENSKAPSAR.OrderBy(r => r.Startdat))
            {
                previousYear = new FiscalYear(rakenskapsar, previousYear, companyDirectory);
                fiscalYears.Add(previousYear);
            }
            context.PrimaryFiscalYear = FindFiscalYear(fiscalYears, date);
            // Single throws unless FORETAG has exactly one row. Like FindFiscalYear above, it runs
            // before any field is assigned, so a failure here also leaves the earlier company's
            // state in place.
            var foretag = context.FORETAG.Single();

            Company = company;
            // Context must be assigned before the collections are built, because
            // CostUnitCollection's constructor reads _api.Context.KST immediately.
            Context = context;
            _fiscalYears = fiscalYears;
            AccountingCurrency = foretag.Valuta;
            SoftwareProduct = new SoftwareProduct(foretag.Program, foretag.Version);
            SX = new SX(this);
            Accounts = new AccountCollection(this);
            Projects = new ProjectCollection(this);
            CostUnits = new CostUnitCollection(this);
            SupplierInvoices = new AccountsPayableCollection(this);
            CustomerInvoices = new AccountsReceivableCollection(this);
            Customers = new CustomersCollection(this);
            Suppliers = new SuppliersCollection(this);
            AccountAggregations = new AccountAggregationCollection(this);
            Journals = new JournalCollection(this);
            Locks = new LockCollection(this);
            // Clearing both caches makes the lazy getters reload from the new context instead of
            // returning the previous company's rows.
            _allLedgerEntries = null;
            _documents = null;
        }

        public Company Company { get; private set; }
        public SoftwareProduct SoftwareProduct { get; private set; }
        public DraravoContext Context { get; private set; }
        public SX SX { get; private set; }

        /// <summary>
        /// The value is stored on the context, so it always belongs to the company selected last.
        /// </summary>
        public FiscalYear PrimaryFiscalYear
        {
            get
            {
                return Context.PrimaryFiscalYear;
            }
        }

        public string AccountingCurrency { get; private set; }

        /// <summary>
        /// The last day of the company's latest fiscal year.
        /// </summary>
        public DateTime LastCoveredDate
        {
            get
            {
                // After a successful SetCompany the list can't be empty, because FindFiscalYear
                // over an empty list throws; so Count - 1 is a valid index and, given the sort,
                // the latest year.
                return _fiscalYears[_fiscalYears.Count - 1].End;
            }
        }

        public AccountCollection Accounts { get; private set; }
        public ProjectCollection Projects { get; private set; }
        public CostUnitCollection CostUnits { get; private set; }
        public AccountsPayableCollection SupplierInvoices { get; private set; }
        public AccountsReceivableCollection CustomerInvoices { get; private set; }
        public CustomersCollection Customers { get; private set; }
        public SuppliersCollection Suppliers { get; private set; }
        public AccountAggregationCollection AccountAggregations { get; private set; }
        public JournalCollection Journals { get; private set; }
        public LockCollection Locks { get; private set; }

        /// <summary>
        /// Every KONTER and L2KONTER row of the company, read once.
        /// </summary>
        public List<LedgerEntry> AllLedgerEntries
        {
            get
            {
                // All KONTER rows are added first, then all L2KONTER rows, and that order is kept.
                // Account.LedgerEntries scans this whole list for each account.
                if (_allLedgerEntries == null)
                {
                    var entries = new List<LedgerEntry>();
                    foreach (var k in Context.KONTER)
                    {
                        entries.Add(new LedgerEntry(this, k));
                    }
                    foreach (var l2k in Context.L2KONTER)
                    {
                        entries.Add(new LedgerEntry(this, l2k));
                    }
                    _allLedgerEntries = entries;
                }
                return _allLedgerEntries;
            }
        }

        /// <summary>
        /// Built once per selected company, so that the documents keep their ids.
        /// </summary>
        public List<Document> Documents
        {
            get
            {
                if (_documents == null)
                {
                    // AsEnumerable moves the Select into memory, so the Document constructor,
                    // which looks up a fiscal year, runs once per RADTEXT row on the client.
                    _documents = Context.RADTEXT.AsEnumerable().Select(r => new Document(this, r)).ToList();
                }
                return _documents;
            }
        }

        /// <summary>
        /// The stored account columns are fixed-width and padded with spaces.
        /// </summary>
        public string TranslateAccount(string kontonr)
        {
            // For example "1910  " becomes "1910". Leading spaces are removed as well, so Account
            // ids and invoice account columns compare equal once both have been through this
            // method.
            return kontonr.Trim();
        }

        public FiscalYear FindFiscalYearFromDate(DateTime date)
        {
            // Searches the fiscal years of the company selected last and throws
            // ArgumentOutOfRangeException for a date outside all of them.
            return FindFiscalYear(_fiscalYears, date);
        }

        /// <summary>
        /// Linear scan that returns the first match. Both bounds are inclusive, so a year from Jan
        /// 1 to Dec 31 matches both its first and its last day. If years overlapped, the sorted
        /// order would make the one starting earliest win.
        /// </summary>
        private static FiscalYear FindFiscalYear(List<FiscalYear> fiscalYears, DateTime date)
        {
            foreach (var fiscalYear in fiscalYears)
            {
                if (fiscalYear.Start <= date && date <= fiscalYear.End)
                {
                    return fiscalYear;
                }
            }
            // Reached only when no year contains the date, including when the list is empty.
            throw new ArgumentOutOfRangeException(nameof(date), date, "Datum utanför kända räkenskapsår.");
        }

        /// <summary>
        /// The voucher's rows, or null when it has none.
        /// </summary>
        public JournalEntry GetJournalEntry(RSV rsv)
        {
            // Matches KONTER rows on the three key fields of the RSV, so the result includes no
            // L2KONTER rows. ToList runs the query once and passes the materialized rows on.
            var rows = Context.KONTER.Where(k => k.Rekar == rsv.Rekar && k.Serie == rsv.Serie && k.Vernr == rsv.Vernr).ToList();
            if (rows.Count == 0)
            {
                return null;
            }
            return new JournalEntry(this, rsv, rows);
        }

        /// <summary>
        /// Series and number as RSV's debugger display shows them, e.g. 1:12.
        /// </summary>
        public string SerieVernr(int rekar, int serie, int vernr)
        {
            return serie + ":" + vernr;
        }
    }

    /// <summary>
    /// Its Id is used directly as the name of the company's folder in SetCompany.
    /// </summary>
    public class Company
    {
        public Company(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    /// <summary>
    /// The accounting program, and its version, that wrote the company's database.
    /// </summary>
    public class SoftwareProduct
    {
        public SoftwareProduct(string name, string version)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; private set; }
        public string Version { get; private set; }
    }

        /// <summary>
        /// Pairs a dimension with an id; Account's balance methods hand it unchanged to SX.
        /// </summary>
        public class DimSpec
        {
            public DimSpec( Specpaket.DIM dim, string id) 
            {
                Dim = dim;
                this.Id= id;
            }
            public string Id
            {
                get;
            }
            public Specpaket.DIM Dim
            {
                get;
            }


        }

    /// <summary>
    /// A four-part row key. Equality, hashing and ordering all use Rekar, Serie, Vernr and Radnr
    /// together.
    /// </summary>
    public class RSVR : IEquatable<RSVR>, IComparable<RSVR>
    {
        public RSVR(int rekar, int serie, int vernr, int radnr)
        {
            Rekar = rekar;
            Serie = serie;
            Vernr = vernr;
            Radnr = radnr;
        }

        public int Rekar { get; set; }
        public int Serie { get; set; }
        public int Vernr { get; set; }
        public int Radnr { get; set; }

        public override int GetHashCode()
        {
            // XOR of the four fields; an int hashes to itself, so (1,2,3,4) gives 1^2=3, 3^3=0,
            // 0^4=4. Equal keys always hash alike because all four fields go into the hash.
            return Rekar.GetHashCode() ^ Serie.GetHashCode()
                ^ Vernr.GetHashCode() ^ Radnr.GetHashCode();
        }

        public bool Equals(RSVR other)
        {
            if (Rekar.Equals(other.Rekar))
            {
                if (Serie.Equals(other.Serie))
                {
                    if (Vernr.Equals(other.Vernr))
                    {
                        if (Radnr.Equals(other.Radnr))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Orders lexicographically by Rekar, then Serie, Vernr, Radnr. For example (1,1,5,9)
        /// against (1,2,0,0) returns -1 at the Serie step. It returns 0 exactly when Equals is
        /// true.
        /// </summary>
        public int CompareTo(RSVR other)
        {
            if (Rekar > other.Rekar)
            {
                return 1;
            }
            else if (Rekar < other.Rekar)
            {
                return -1;
            }
            else if (Serie > other.Serie)
            {
                return 1;
            }
            else if (Serie < other.Serie)
            {
                return -1;
            }
            else if (Vernr > other.Vernr)
            {
                return 1;
            }
            else if (Vernr < other.Vernr)
            {
                return -1;
            }
            else if (Radnr > other.Radnr)
            {
                return 1;
            }
            else if (Radnr < other.Radnr)
            {
                return -1;
            }
            return 0;
        }
    }


    /// <summary>
    /// The debugger shows only Serie and Vernr, so two RSVs from different Rekar can look identical
    /// there even though Equals tells them apart.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Serie}:{Vernr}")]
    public class RSV: IEquatable<RSV>, IComparable<RSV>
    {
        public RSV(int rekar, int serie, int vernr)
        {
            Rekar = rekar;
            Serie = serie;
            Vernr = vernr;
        }

        /// <summary>
        /// Copies the three int fields, so later changes to either object do not affect the other.
        /// </summary>
        public RSV(RSV other)
        {
            Rekar = other.Rekar;
            Serie = other.Serie;
            Vernr = other.Vernr;
        }

        public int Rekar { get; set; }
        public int Serie { get; set; }
        public int Vernr { get; set; }

        public override int GetHashCode()
        {
            // Same scheme as RSVR: (1,2,3) hashes to 1^2^3 = 0.
            return Rekar.GetHashCode() ^ Serie.GetHashCode()
                ^ Vernr.GetHashCode();
        }

        public bool Equals(RSV other)
        {
            if (Rekar.Equals(other.Rekar))
            {
                if (Serie.Equals(other.Serie))
                {
                    if (Vernr.Equals(other.Vernr))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same lexicographic rule as RSVR without the row number: Rekar first, then Serie, then
        /// Vernr.
        /// </summary>
        public int CompareTo(RSV other)
        {
            if (Rekar > other.Rekar)
            {
                return 1;
            }
            else if (Rekar < other.Rekar)
            {
                return -1;
            }
            else if (Serie > other.Serie)
            {
                return 1;
            }
            else if (Serie < other.Serie)
            {
                return -1;
            }
            else if (Vernr > other.Vernr)
            {
                return 1;
            }
            else if (Vernr < other.Vernr)
            {
                return -1;
            }
            return 0;
        }
    }

	/// <summary>
	/// Wraps one KONTO row; all balance queries go through the api's SX instance with this account.
	/// </summary>
	public class Account : DraravoObject
	{
		public string Id { get; private set; }
		public string Name { get; private set; }
        public FendafenDatabase.TYPE Type { get; private set; }
		public bool IsResultatkonto { get {
                return Type == FendafenDatabase.TYPE.RESULTAT || Type == FendafenDatabase.TYPE.RAR;
                } }
        public string Unit { get; private set; }

		public Account(VelveNia api, FendafenDatabase.KONTO konto) : base (api)
		{
			// Trimmed so the Id matches the lookups done by AccountSet, AccountsPayable and the
			// invoices, which also pass through TranslateAccount or Trim.
			Id = _api.TranslateAccount(konto.Kontonr1);
			Name = konto.Namn;
            Type = konto.Typ;
            Unit = konto.Enhet;
		}

		/// <summary>
		/// Returns the amount on the account on the start of the fiscal year.
		/// </summary>
		public decimal OpeningBalance(DimSpec dimspec = null)
		{
			// Uses the start of the primary fiscal year, so the result depends on the date given
			// to SetCompany.
			return OpeningBalance(_api.Context.PrimaryFiscalYear.Start, dimspec);
		}

		/// <summary>
		/// Returns the amount on the account on the specified date.
		/// </summary>
		public decimal OpeningBalance(DateTime start, DimSpec dimspec = null)
		{
            return _api.SX.IngaendeDatumsaldo(this, start, dimspec);
        }

		/// <summary>
		/// Returns the amount on the account at the end of the fiscal year.
		/// </summary>
		public decimal ClosingBalance(DimSpec dimspec = null)
		{
			// Uses the end of the primary fiscal year; like OpeningBalance, it follows the date
			// given to SetCompany.
			return this.ClosingBalance(_api.Context.PrimaryFiscalYear.End, dimspec);
		}

		/// <summary>
		/// Returns the amount on the account on the specified date.
		/// </summary>
		public decimal ClosingBalance(DateTime end, DimSpec dimspec = null)
		{
            return _api.SX.UtgaendeDatumsaldo(this, end, dimspec);
		}

		public decimal BalanceChange(Manad manad, DimSpec dimspec = null)
		{
            // The same Manad is passed as both bounds, so the result covers that single period.
            return _api.SX.Periodsaldo(this, manad, manad, dimspec);
		}

		public decimal Budget(Manad manad, DimSpec dimspec = null )
		{
            // As in BalanceChange, both bounds are the same Manad.
            return _api.SX.Budgetsaldo(this, manad, manad, dimspec);
		}

        public override string ToString()
        {
            return Id + " - " + Name;
        }

		/// <summary>
		/// Each enumeration scans every ledger entry of the company and yields those whose account
		/// id matches and which are not Overstrike. The first enumeration also triggers the lazy
		/// load of AllLedgerEntries.
		/// </summary>
		public IEnumerable<LedgerEntry> LedgerEntries {
			get { 
				foreach (var le in _api.AllLedgerEntries)
				{
					if (le.Account.Id == this.Id && !le.Overstrike)
						yield return le;
				}
			}
		}
	}


    public class AccountSet : IEnumerable<Account>
    {
        /// <summary>
        /// Keyed by account Id, so enumeration follows the default string comparer's order, e.g.
        /// "1910" before "2440", whatever order the input text used.
        /// </summary>
        private SortedList<string, Account>_accounts;

        public AccountSet(IVelveNia api, string accounts )
        {
            _accounts = new SortedList<string, Account>();
            // A comma-separated list; each name is trimmed, so "1910, 1920" looks up "1920". An
            // unknown or repeated account throws.
            foreach( var acct in accounts.Split( new char[] {','}))
            {
                var a = api.Accounts[acct.Trim()];
                // Keyed by the account's own Id rather than the input text, so duplicates are
                // detected after trimming.
                _accounts.Add(a.Id, a);
            }
        }

        public IEnumerator<Account> GetEnumerator()
        {
            foreach( var kv in _accounts)
            {
                yield return kv.Value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A payable ledger account with its supplier invoices, which are loaded on the first
    /// enumeration and cached.
    /// </summary>
    public class AccountsPayable : DraravoObject, IEnumerable<SupplierInvoice>
    {
        IDictionary<int, SupplierInvoice> _allSupplierInvoices = null;

        public string Id { get; set; }
        public Account Account { get; set; }
        public string Name
        {
            get
            {
                return Account.Name;
            }
        }

        /// <summary>
        /// Scans every LEVFAKT row and keeps those whose trimmed Skuldkto equals this account's Id.
        /// </summary>
        void LoadSupplierInvoices()
        {
            _allSupplierInvoices = new SortedDictionary<int, SupplierInvoice>();

            foreach (var sr in _api.Context.LEVFAKT)
            {
                if (_api.TranslateAccount(sr.Skuldkto) == this.Id)
                {

                    // An invoice is dropped only when RestSaknas is true and Senkondat falls
                    // before the primary year's start. Any invoice with RestSaknas false is kept
                    // whatever its date.
                    if( !sr.RestSaknas || !(sr.Senkondat < _api.PrimaryFiscalYear.Start))
                    // Lagt till Senkondat. Fick inte med alla betalda 20170620
                    {
                        // Keyed by Anknr in a SortedDictionary, so invoices enumerate in Anknr
                        // order and a repeated Anknr makes Add throw ArgumentException.
                        _allSupplierInvoices.Add(sr.Anknr, new SupplierInvoice(_api, sr));
                    }
                }
            }
        }

		public AccountsPayable(VelveNia api, FendafenDatabase.FORTECKN forteckn)
			: base(api)
		{
			// The trimmed account number becomes both the Id and the key used to look up the
			// matching Account.
			Id = _api.TranslateAccount(forteckn.Konto);
            this.Account = api.Accounts[Id];
		}

		#region IEnumerable<SupplierInvoice> Members
		public IEnumerator<SupplierInvoice> GetEnumerator()
		{
			// The load runs on the first MoveNext, not when GetEnumerator is called. Later
			// enumerations reuse the cached dictionary, so the primary-year filter is applied only
			// once.
			if (_allSupplierInvoices == null)
			{
				LoadSupplierInvoices();
			}
			foreach (var si in _allSupplierInvoices)
			{
				yield return si.Value;
			}
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// The payable ledger accounts: FORTECKN rows of type SUPPLIER_SHARED, keyed by trimmed account
	/// number and loaded on first access.
	/// </summary>
	public class AccountsPayableCollection : DraravoObject, IEnumerable<AccountsPayable>
	{
		IDictionary<string, AccountsPayable> _allAccountsPayable = null;

		public AccountsPayableCollection (VelveNia api) : base(api)
		{
			
		}

		void LoadAccountsPayable() 
		{
			_allAccountsPayable = new SortedDictionary<string, AccountsPayable>();

			foreach (var forteckn in _api.Context.FORTECKN)
			{
				if (forteckn.Ftyp == FendafenDatabase.FORT_TYP_ENUM.SUPPLIER_SHARED)
				{
					// Two rows with the same trimmed Konto make Add throw ArgumentException.
					_allAccountsPayable.Add(_api.TranslateAccount(forteckn.Konto),new AccountsPayable(_api, forteckn));
				}
			}
		}

		/// <summary>
		/// IndexerName only renames the indexer's underlying property from Item to TheItem as seen
		/// through reflection and other languages; C# callers still use brackets.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("TheItem")]
		public AccountsPayable this[string reskontrakonto]
		{
			get 
			{
				if (_allAccountsPayable == null)
				{
					LoadAccountsPayable();
				}
				// An account number with no payable ledger throws KeyNotFoundException; the key
				// must already be trimmed.
				return _allAccountsPayable[reskontrakonto];
			}
		}

		#region IEnumerable<AccountsPayable> Members
		public IEnumerator<AccountsPayable> GetEnumerator()
		{
			if (_allAccountsPayable == null)
			{
				LoadAccountsPayable();
			}
			foreach (var kv in _allAccountsPayable)
			{
				yield return kv.Value;
			}
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}

    /// <summary>
    /// Mirrors AccountsPayableCollection for FORTECKN rows of type CUSTOMER_SHARED.
    /// </summary>
    public class AccountsReceivableCollection : DraravoObject, IEnumerable<AccountsReceivable>
    {
        IDictionary<string, AccountsReceivable> _allAccountsReceivable = null;

        public AccountsReceivableCollection(VelveNia api) : base(api)
        {

        }

        void LoadAccountsReceivable()
        {
            _allAccountsReceivable = new SortedDictionary<string, AccountsReceivable>();

            foreach (var forteckn in _api.Context.FORTECKN)
            {
                if (forteckn.Ftyp == FendafenDatabase.FORT_TYP_ENUM.CUSTOMER_SHARED)
                {
                    _allAccountsReceivable.Add(_api.TranslateAccount(forteckn.Konto), new AccountsReceivable(_api, forteckn));
                }
            }
        }

        [System.Runtime.CompilerServices.IndexerName("TheItem")]
        public AccountsReceivable this[string reskontrakonto]
        {
            get
            {
                if (_allAccountsReceivable == null)
                {
                  LoadAccountsReceivable();
                }
                // Throws KeyNotFoundException for an account that has no receivable ledger.
                return _allAccountsReceivable[reskontrakonto];
            }
        }

        #region IEnumerable<AccountsReceivable> Members
        public IEnumerator<AccountsReceivable> GetEnumerator()
        {
            if (_allAccountsReceivable == null)
            {
                LoadAccountsReceivable();
            }
            foreach (var kv in _allAccountsReceivable)
            {
                yield return kv.Value;
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

	/// <summary>
	/// A receivable ledger account with its customer invoices, which are loaded on the first
	/// enumeration and cached.
	/// </summary>
	public class AccountsReceivable : DraravoObject, IEnumerable<CustomerInvoice>
	{
		IDictionary<int, CustomerInvoice> _allCustomerInvoices = null;

		public string Id { get; set; }
		public Account Account { get; set; }
		public string Name {
			get {
				return this.Account.Name;
			}
		}

		public AccountsReceivable(VelveNia api, FendafenDatabase.FORTECKN forteckn)
			: base(api)
		{
			Id = _api.TranslateAccount(forteckn.Konto);
		    this.Account = api.Accounts[Id];
				 
		}

		void LoadCustomerInvoices()
		{
			_allCustomerInvoices = new SortedDictionary<int, CustomerInvoice>();

			foreach (var cr in _api.Context.KUNDFAKT)
			{
				if (_api.TranslateAccount(cr.Fordkonto) == this.Id)
				{
                    // An invoice is dropped only when Reglerad is true and Senkondat falls before
                    // the primary year's start; an unsettled invoice is always kept.
                    if (!cr.Reglerad || !(cr.Senkondat < _api.PrimaryFiscalYear.Start))
                    {
                        // Keyed by Faktnr, so a repeated invoice number throws and enumeration
                        // runs in ascending Faktnr order.
                        _allCustomerInvoices.Add(cr.Faktnr, new CustomerInvoice(_api, cr));
                    }
				}
			}
		}
		#region IEnumerable<CustomerInvoice> Members
		public IEnumerator<CustomerInvoice> GetEnumerator()
		{
			if (_allCustomerInvoices == null)
			{
				LoadCustomerInvoices();
			}
			foreach (var cr in _allCustomerInvoices)
			{
				yield return cr.Value;
			}
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}




    public class CostUnit : DraravoObject
    {
        public string Id
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }

        public CostUnit(VelveNia api, FendafenDatabase.KST kst)
            : base(api)
        {
            Id = kst.Kstnr;
            Name = kst.Kstnamn;
        }
    }

    public class CostUnitCollection : DraravoObject, IEnumerable<CostUnit>
    {
        IDictionary<string, CostUnit> _cache;
        /// <summary>
        /// Unlike the payable and receivable collections, this one loads in the constructor, so
        /// Context must already be set. Keys are the raw Kstnr values without trimming, and a
        /// repeated Kstnr throws ArgumentException.
        /// </summary>
        public CostUnitCollection(VelveNia api) : base(api)
        {
            _cache = new SortedDictionary<string, CostUnit>();

            foreach( var k in _api.Context.KST)
            {
                _cache.Add( k.Kstnr, new CostUnit(_api, k));
            }
        }

        [System.Runtime.CompilerServices.IndexerName("TheItem")]
        public CostUnit this[string kstnr]
        {
            get
            {
                // An unknown cost unit number throws KeyNotFoundException.
                return _cache[kstnr];
            }
        }

        public IEnumerator<CostUnit> GetEnumerator()
        {
            foreach( var k in _cache)
            {
                yield return k.Value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

	public class Customer : DraravoObject
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string Address1 { get; set; }
		public string Address2 { get; set; }
		public string ZipCode { get; set; }
		public string City { get; set; }
		public string Country { get; set; }

		public OrganizationId OrganizationId { get; set; }

		public string VatNr { get; set; }

		public Customer(VelveNia api, FendafenDatabase.KUND kund)
			: base(api)
		{
			Id = kund.Kundnr;
			Name = kund.Forepers;
			Address1 = kund.Adress1;
			Address2 = kund.Adress2;

			// Postadr is split into postal code and city by ZipAndCity.
			ZipAndCity zipAndCity = new ZipAndCity(kund.Postadr);
			ZipCode = zipAndCity.ZIP;
			City = zipAndCity.City;

			Country = kund.Land;

			OrganizationId = new OrganizationId(kund.Orgnr);
			VatNr = kund.Momsnr;
		}

		public override string ToString()
		{
			return Id + " - " + Name;
		}
	}

	/// <summary>
	/// Builds an invoice from a KUNDFAKT row, resolving its customer and its account through the
	/// api's collections.
	/// </summary>
	public class CustomerInvoice : Invoice
	{
		public Customer Customer { get; set; }

		public CustomerInvoice (VelveNia api, FendafenDatabase.KUNDFAKT kundfakt) : base (api) 
		{
			Id = kundfakt.Faktnr;
			// The customer must already exist in the api's Customers collection under Kundnr.
			Customer = _api.Customers[kundfakt.Kundnr];
			// Faktnr supplies both the numeric Id and the string InvoiceNumber.
			InvoiceNumber = kundfakt.Faktnr.ToString();
			Date = kundfakt.Faktdat;
			OriginalAmount = kundfakt.Faktbel;
		    DueDate = kundfakt.ModNetdat;
			// The receivable account is trimmed before lookup, matching the trimmed Account ids.
			Account = _api.Accounts[_api.TranslateAccount(kundfakt.Fordkonto)];
			SetCurrency(kundfakt.Valutakod, kundfakt.Faktbel, kundfakt.Vfaktbel);
			// SettledDate is assigned only for settled invoices; otherwise this constructor leaves
			// it untouched.
			if (kundfakt.Reglerad)
			{
				SettledDate = kundfakt.Senkondat;
			}
		}	    

	    public override string ToString()
		{
			return Id.ToString() + " - " + Customer.Name;
		}
	}

	/// <summary>
	/// Base for the wrapper objects; it keeps the api so that members can reach the current context
	/// and the other collections.
	/// </summary>
	public class DraravoObject
	{
		public VelveNia _api;

		public DraravoObject(VelveNia api)
		{
			_api = api;
		}

		/// <summary>
		/// Read through the api on every access, so it follows the company selected last, not the
		/// one selected when the object was built.
		/// </summary>
		public DraravoContext Context
		{
			get
			{
				return _api.Context;
			}
		}
	}

	public class Document : DraravoObject
	{
        private FiscalYear year;
        /// <summary>
        /// Static, so the counter is shared by every Document in the process and never reset. For
        /// example, with two companies of three documents each, the first gets ids 1000–1002 and
        /// the second 1003–1005.
        /// </summary>
        private static int number = 1000;
		public int Id { get; set; }
		public string Name { get; set; }

		public Document(VelveNia api, FendafenDatabase.RADTEXT radtext)
			: base(api)
		{
            Id = number++;
			Name = radtext.Text_OEM;
            // The fiscal year is found from the start date of the Manad built from the row's
            // Rekar.
            Manad m = new Manad(radtext.Rekar);
            // A date outside every known fiscal year is swallowed here; year stays null and
            // GetBinary then refuses the document with an InvalidOperationException.
            try
            {
                year = _api.FindFiscalYearFromDate(m.StartDatum);
            }
            catch 
            {
                year = null;
            }
		}

		public byte[] GetBinary()
		{
			if (year == null)
				throw new InvalidOperationException($"Document {Name} lies in no known fiscal year.");

			// The file name is the row's Text_OEM, taken from the year's document folder;
			// File.ReadAllBytes throws if the file is not there.
			return File.ReadAllBytes( Path.Combine( year.DocumentDirectoryPath, Name));
		}
	}
 
}
