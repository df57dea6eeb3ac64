/*
 * Holds one ledger row with its voucher keys, dimensions, amounts, dates and lock and overstrike
 * flags. One constructor fills it from a KONTER row and one from an L2KONTER row. A third takes a
 * KONTER row and an already known journal entry. Every constructor resolves Account as
 * api.Accounts[TranslateAccount(Kontonr)]. The journal entry is fetched lazily from Rekar, Serie
 * and Vernr. Only the plain KONTER constructor sets the lock fields.
 */
using Potens.Interface;
using PotensDatabase;
using System;


namespace Draravo
{
    public class LedgerEntry : DraravoObject
    {
        public string Seriever
        {
            get
            {
                // This is recomputed through the api on every read from Rekar, Serie and Vernr,
                // and it is not stored.
                return _api.SerieVernr(Rekar, Serie, Vernr);
            }
        }

        public string Radtext { get; set; }

        public string EU
        {
            get
            {
                    return "";
            }
        }

        public Account Account { get; private set; }
        public int Rekar { get; set; }
        public int Serie { get; set; }
        public int Vernr { get; set; }
        public int Radnr { get; set; }
        public string Kstnr { get; set; }
        public string Projnr { get; set; }
        public string Dim3 { get; set; }
        public string Dim4 { get; set; }
        public decimal Belopp { get; set; }
        public decimal? Antal { get; set; }
        public string Valuta { get; set; }
        public decimal? Vbelopp { get; set; }
        public decimal? Vkurs { get; set; }
        public DateTime Verdatum { get; set; }
        public DateTime Bokdatum { get; set; }
        public int? Faktserie { get; set; }
        public int? Anknr { get; set; }
        public string Objref { get; set; }
        public bool DifferingEntryDate { get; set; }
        public DateTime EntryDate { get; set; }
        public string EntryBy { get; set; }

        public bool Overstrike { get; set; }
        public DateTime OverstrikeDate { get; set; }
        public string OverstrikeBy { get; set; }

        public bool Locked { get; set; }
        public DateTime LockedDate { get; set; }
        public string LockedBy { get; set; }

        public string Kstreng
        {
            get
            {
                // Example: Account.Id "3010", Kstnr "12" and Projnr "P1" give "3010.12-P1". A null
                // part is left out, but an empty string still adds its separator.
                string kstFormatted = Account.Id;
                if (Kstnr != null)
                    kstFormatted = kstFormatted + "." + Kstnr;
                if (Projnr != null)
                    kstFormatted = kstFormatted + "-" + Projnr;

                return kstFormatted;
            }
        }


        // Lazy loading av underliggande objekt.
        private JournalEntry _journalEntry;
        public JournalEntry JournalEntry { get {
                // If the api returns null, every later read calls the api again.
                if (_journalEntry == null)
                    GetJournalEntry();
                return _journalEntry;
            } }

        //
        // Methods
        //
        private void GetJournalEntry()
        {
           
                // The lookup key is built from the voucher numbers, so they must be set before the
                // first read.
                _journalEntry = _api.GetJournalEntry(new RSV(Rekar, Serie, Vernr));
        }

        // Skapa från konter.
        public LedgerEntry(VelveNia api, KONTER k) : base(api)
        {
            this.Account = api.Accounts[_api.TranslateAccount(k.Kontonr)];
            CopyProperties(k);

            // Kontrollera om kontering ligger på låst datum.
            
            
                Lock l = _api.Locks[Bokdatum];
                if (l != null && l.Locked)
                {
                    Locked = true;
                    LockedBy = l.LockedBy;
                    LockedDate = l.LockedDate;
                }
            
        }

        // Skapa från L2KONTER.
        public LedgerEntry(VelveNia api, L2KONTER l2k) : base(api)
        {
            this.Account = api.Accounts[_api.TranslateAccount(l2k.Kontonr)];
            // Only the voucher keys, the amount and the dates are copied from this row type.
            // Dimensions, currency and quantity stay null.
            CopyL2konterProperties(l2k);
        }

        public LedgerEntry(VelveNia api, JournalEntry je, KONTER k) : base(api)
        {
            // The entry is preset here, so the lazy load in JournalEntry never calls the api for
            // this object.
            _journalEntry = je;
            this.Account = api.Accounts[_api.TranslateAccount(k.Kontonr)];
            CopyProperties(k);
            DifferingEntryDate = false;
            Overstrike = false;
        }

        /// <summary>
        /// Copy properties.
        /// </summary>
        /// <param name="k"></param>
        private void CopyProperties(KONTER k)
        {
            Rekar = k.Rekar;
            Serie = k.Serie;
            Vernr = k.Vernr;
            Radnr = k.Radnr;
            Kstnr = k.Kstnr;
            Projnr = k.Projnr;
            Dim3 = k.Dim3;
            Dim4 = k.Dim4;
            // A null amount becomes zero, so Belopp is never null.
            Belopp = k.Belopp ?? decimal.Zero;
            Antal = k.Antal;
            Valuta = k.Valuta;

            // The foreign amount and rate are kept only when a currency code is set. A null or
            // empty code clears both.
            if (Valuta == null || Valuta == "")
            {
                Vbelopp = null;
                Vkurs = null;
            }
            else
            {
                Vbelopp = k.Vbelopp;
                Vkurs = k.Vkurs;
            }

            Verdatum = k.Verdatum;
            Bokdatum = k.Bokdatum;
        }

        private void CopyL2konterProperties(L2KONTER k)
        {
            Rekar = k.Rekar;
            Serie = k.Serie;
            Vernr = k.Vernr;
            Radnr = k.Radnr;
            Belopp = k.Belopp ?? decimal.Zero;
            // This row type has a single date, so it fills both Verdatum and Bokdatum.
            Verdatum = k.Bokdat;
            Bokdatum = k.Bokdat;
        }
    }
}
