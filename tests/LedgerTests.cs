/*
 * Exercises the ledger side of the sample company: each test opens its own copy through
 * Sample.Open at the same fixed date, then reads entries per account, vouchers, stored documents
 * and account groupings and compares them with the values the sample data holds. No state is
 * shared between tests, because every Sample.Open call builds its company in a new temporary
 * folder, so the tests may run in any order.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Draravo.Tests
{
    public class LedgerTests
    {
        /// <summary>
        /// The one date every test passes to Sample.Open, which hands it on to SelectCompany.
        /// </summary>
        static readonly DateTime Midsummer = new DateTime(2019, 6, 21);

        [Fact]
        public void AnAccountsLedgerEntriesWithLocks()
        {
            var api = Sample.Open(Midsummer);

            var bank = api.Accounts["1930"].LedgerEntries.ToList();
            // The order of the amounts is part of the assertion, so a change in how entries are
            // sorted fails here even when the amounts are right.
            Assert.Equal(new[] { 10000m, -2000m, -3000m, 5000m, 2000m }, bank.Select(e => e.Belopp));
            Assert.Equal("1:4", bank[3].Seriever);
            Assert.Equal(new DateTime(2019, 3, 15), bank[3].Bokdatum);
            Assert.Equal(500m, bank[3].Vbelopp);
            // Locked, LockedBy and LockedDate are checked together on the same entry, so a lock
            // reported without its name or date still fails.
            Assert.True(bank[0].Locked);
            Assert.Equal("Anna", bank[0].LockedBy);
            Assert.Equal(new DateTime(2019, 2, 5), bank[0].LockedDate);
            // February's lock is lifted; March has none.
            Assert.False(bank[2].Locked);
            Assert.False(bank[3].Locked);

            var sales = api.Accounts["3010"].LedgerEntries.ToList();
            // The first expected string has a suffix after the dash that the third lacks, so both
            // the long and the short form are covered.
            Assert.Equal("3010.100-P1", sales[0].Kstreng);
            Assert.Equal("3010.100", sales[2].Kstreng);
            // Without a currency the foreign amount is dropped.
            Assert.Null(sales[2].Vbelopp);

            // Single also asserts that account 1910 has exactly one entry, since a second entry
            // makes it throw.
            var cash = api.Accounts["1910"].LedgerEntries.Single();
            Assert.Equal(500m, cash.Belopp);
            Assert.Equal(new DateTime(2019, 4, 2), cash.Verdatum);
        }

        [Fact]
        public void VouchersWithAllTheirRows()
        {
            var api = Sample.Open(Midsummer);

            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, api.Journals.Select(j => j.Id.Vernr));
            // An RSV is the lookup key for a voucher, and the last line of this test shows that an
            // unknown key gives null rather than an exception.
            var voucher = api.GetJournalEntry(new RSV(201901, 1, 1));
            Assert.Equal(new DateTime(2019, 1, 15), voucher.Date);
            Assert.Equal(new[] { "1930", "3010", "3010" }, voucher.LedgerEntries.Select(e => e.Account.Id));
            // The rows of a balanced voucher sum to zero.
            Assert.Equal(0m, voucher.LedgerEntries.Sum(e => e.Belopp));
            // Going from an entry back to its voucher must yield the whole voucher with both rows,
            // not only the entry it started from.
            var fromEntry = api.Accounts["5010"].LedgerEntries.First().JournalEntry;
            Assert.Equal(new[] { 1, 2 }, fromEntry.LedgerEntries.Select(e => e.Radnr));
            Assert.Equal("1930", fromEntry.LedgerEntries[1].Account.Id);
            Assert.Null(api.GetJournalEntry(new RSV(201901, 1, 99)));
        }

        [Fact]
        public void DocumentsAndTheirFiles()
        {
            var api = Sample.Open(Midsummer);

            var document = api.Documents.Single();
            Assert.Equal("faktura1001.txt", document.Name);
            // Reading Documents a second time must give the same Id, so ids stay stable across
            // enumerations.
            Assert.Equal(document.Id, api.Documents.Single().Id);
            // The expected bytes are read from the sample folder under the test output directory
            // and compared byte for byte with GetBinary.
            var file = Path.Combine(AppContext.BaseDirectory, "sample", "Dokument", "201901", "faktura1001.txt");
            Assert.Equal(File.ReadAllBytes(file), document.GetBinary());
        }

        [Fact]
        public void AccountAggregationsAndAccountSets()
        {
            var api = Sample.Open(Midsummer);

            Assert.Equal(new[] { "Intäkter", "Likvida medel" }, api.AccountAggregations.Select(a => a.Name));
            Assert.Equal(new[] { "1910", "1930" }, api.AccountAggregations.Last().Select(a => a.Id));
            // AccountSet takes a comma-separated id list. Both lines give Kassa before Bank
            // whether the ids come reversed or padded with a space, so the result follows account
            // id order, not input order.
            Assert.Equal(new[] { "Kassa", "Bank" }, new AccountSet(api, "1930,1910").Select(a => a.Name));
            Assert.Equal(new[] { "Kassa", "Bank" }, new AccountSet(api, "1910, 1930").Select(a => a.Name));
        }
    }
}
