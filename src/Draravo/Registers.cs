/*
 * Holds the generic lazily loaded register and the registers built on it, the chart of accounts,
 * projects, customers and suppliers, plus helpers that parse a postal address, wrap an
 * organisation number and map supplier invoices. Each Load reads one table from _api.Context and
 * adds items by key; the base class runs Load on the first index or enumeration and keeps the
 * result in key order. SupplierInvoice looks up its supplier and account in those registers as it
 * is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Draravo
{
    /// <summary>
    /// A register of the selected company, read on first use into a cache sorted by its key.
    /// </summary>
    public abstract class DraravoCollection<TKey, T> : DraravoObject, IEnumerable<T>
    {
        /// <summary>
        /// Null until the first successful load; stays null if Load throws.
        /// </summary>
        IDictionary<TKey, T> _cache = null;

        protected DraravoCollection(VelveNia api) : base(api)
        {
        }

        /// <summary>
        /// Adds every item of the register to the cache; a repeated key throws.
        /// </summary>
        protected abstract void Load(IDictionary<TKey, T> cache);

        private IDictionary<TKey, T> Cache
        {
            get
            {
                if (_cache == null)
                {
                    // The new dictionary is published to _cache only after Load returns, so an
                    // exception leaves no half-filled cache and the next access loads again.
                    var cache = new SortedDictionary<TKey, T>();
                    Load(cache);
                    _cache = cache;
                }
                return _cache;
            }
        }

        /// <summary>
        /// An unknown key throws KeyNotFoundException.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("TheItem")]
        public T this[TKey key]
        {
            get
            {
                return Cache[key];
            }
        }

        #region IEnumerable<T> Members
        public IEnumerator<T> GetEnumerator()
        {
            // Yields values in ascending key order by the key type's default comparer, as
            // SortedDictionary keeps them.
            foreach (var kv in Cache)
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
    /// Kontoplanen, by Account.Id.
    /// </summary>
    public class AccountCollection : DraravoCollection<string, Account>
    {
        public AccountCollection(VelveNia api) : base(api)
        {
        }

        protected override void Load(IDictionary<string, Account> cache)
        {
            foreach (var konto in _api.Context.KONTO)
            {
                var account = new Account(_api, konto);
                // Keyed by the Account's own Id rather than the raw Kontonr1 column, so Load
                // throws if two rows give the same Id.
                cache.Add(account.Id, account);
            }
        }
    }

    public class Project : DraravoObject
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public Project(VelveNia api, FendafenDatabase.PROJEKT projekt)
            : base(api)
        {
            Id = projekt.Projnr;
            Name = projekt.Projnamn;
        }
    }

    public class ProjectCollection : DraravoCollection<string, Project>
    {
        public ProjectCollection(VelveNia api) : base(api)
        {
        }

        protected override void Load(IDictionary<string, Project> cache)
        {
            foreach (var p in _api.Context.PROJEKT)
            {
                // Keyed by Projnr; a repeated project number makes Add throw.
                cache.Add(p.Projnr, new Project(_api, p));
            }
        }
    }

    public class CustomersCollection : DraravoCollection<string, Customer>
    {
        public CustomersCollection(VelveNia api) : base(api)
        {
        }

        protected override void Load(IDictionary<string, Customer> cache)
        {
            foreach (var kund in _api.Context.KUND)
            {
                cache.Add(kund.Kundnr, new Customer(_api, kund));
            }
        }
    }

    public class Supplier : DraravoObject
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public Supplier(VelveNia api, FendafenDatabase.LEV lev)
            : base(api)
        {
            Id = lev.Levnr;
            Name = lev.Namn;
        }
    }

    public class SuppliersCollection : DraravoCollection<string, Supplier>
    {
        public SuppliersCollection(VelveNia api) : base(api)
        {
        }

        protected override void Load(IDictionary<string, Supplier> cache)
        {
            foreach (var lev in _api.Context.LEV)
            {
                cache.Add(lev.Levnr, new Supplier(_api, lev));
            }
        }
    }

    /// <summary>
    /// Splits a postal address such as "123 45 Stockholm" into the postal code, five digits with
    /// or without the space, and the city. Without a leading postal code all of it is the city.
    /// </summary>
    public class ZipAndCity
    {
        public string ZIP { get; private set; }
        public string City { get; private set; }

        public ZipAndCity(string postadr)
        {
            // The postal code is three digits, an optional space and two digits; (?!\d) rejects a
            // sixth digit, and the lazy city group before the trailing \s* drops surrounding
            // spaces. "123 45 Stockholm" gives ZIP "123 45", and "12345Lund" gives "12345" and
            // "Lund".
            Match m = Regex.Match(postadr ?? "", @"^\s*(\d{3} ?\d{2})(?!\d)\s*(.*?)\s*$");
            if (m.Success)
            {
                ZIP = m.Groups[1].Value;
                City = m.Groups[2].Value;
            }
            else
            {
                ZIP = "";
                // Null, or a string without a leading code such as "Stockholm" or "123456 Lund",
                // gives an empty ZIP and the trimmed input as City.
                City = (postadr ?? "").Trim();
            }
        }
    }

    /// <summary>
    /// Organisationsnummer, as the register holds it.
    /// </summary>
    public class OrganizationId
    {
        private readonly string _orgnr;

        public OrganizationId(string orgnr)
        {
            _orgnr = orgnr;
        }

        public override string ToString()
        {
            // Returns the number exactly as given, null included.
            return _orgnr;
        }
    }

    /// <summary>
    /// What customer and supplier invoices have in common.
    /// </summary>
    public class Invoice : DraravoObject
    {
        public int Id { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime Date { get; set; }
        public DateTime DueDate { get; set; }
        public Account Account { get; set; }
        public decimal OriginalAmount { get; set; }
        public string Currency { get; set; }
        public decimal OriginalAmountInCurrency { get; set; }
        public DateTime? SettledDate { get; set; }

        /// <summary>
        /// The base constructor sets nothing; subclasses fill the properties from their row.
        /// </summary>
        public Invoice(VelveNia api) : base(api)
        {
        }

        protected void SetCurrency(string valutakod, decimal faktbel, decimal vfaktbel)
        {
            // With a currency code the amount in that currency is vfaktbel and Currency takes the
            // code's first three characters; without one Currency stays unset and the amount is
            // the home-currency faktbel.
            if (!string.IsNullOrEmpty(valutakod))
            {
                Currency = valutakod.Substring(0, 3);
                OriginalAmountInCurrency = vfaktbel;
            }
            else
            {
                OriginalAmountInCurrency = faktbel;
            }
        }
    }

    public class SupplierInvoice : Invoice
    {
        public Supplier Supplier { get; set; }

        public SupplierInvoice(VelveNia api, FendafenDatabase.LEVFAKT levfakt) : base(api)
        {
            Id = levfakt.Anknr;
            // Indexes the supplier register, which loads on first use and throws
            // KeyNotFoundException for a Levnr that is not in it.
            Supplier = _api.Suppliers[levfakt.Levnr];
            InvoiceNumber = levfakt.Faktnr;
            Date = levfakt.Faktdat;
            OriginalAmount = levfakt.Faktbel;
            DueDate = levfakt.Forfdat;
            Account = _api.Accounts[_api.TranslateAccount(levfakt.Skuldkto)];
            SetCurrency(levfakt.Valutakod, levfakt.Faktbel, levfakt.Vfaktbel);
            // SettledDate is only set when RestSaknas; otherwise it stays null.
            if (levfakt.RestSaknas)
            {
                SettledDate = levfakt.Senkondat;
            }
        }
    }
}
