/*
 * Checks the registers of the sample company, covering cost units, projects, customers, suppliers
 * and customer and supplier invoices, with each test on a fresh copy opened through Sample.Open at
 * the same fixed date. Each register is read in its listed order and found by key through its
 * indexer. The invoice tests assert that an invoice with no SettledDate and one with a SettledDate
 * both appear in the same list.
 */
using System;
using System.Linq;
using Xunit;

namespace Draravo.Tests
{
    public class RegisterTests
    {
        static readonly DateTime Midsummer = new DateTime(2019, 6, 21);

        [Fact]
        public void CostCentresAndProjects()
        {
            var api = Sample.Open(Midsummer);

            // The order of the ids is asserted, not only the set.
            Assert.Equal(new[] { "100", "200" }, api.CostUnits.Select(k => k.Id));
            Assert.Equal("Försäljning Syd", api.CostUnits["200"].Name);
            Assert.Equal(new[] { "Mässan", "Webbshop" }, api.Projects.Select(p => p.Name));
        }

        [Fact]
        public void CustomersWithPostalCodeCityAndOrganisationNumber()
        {
            var api = Sample.Open(Midsummer);

            Assert.Equal(new[] { "K1", "K2" }, api.Customers.Select(c => c.Id));
            var k1 = api.Customers["K1"];
            Assert.Equal("123 45", k1.ZipCode);
            Assert.Equal("Stockholm", k1.City);
            // OrganizationId is compared through ToString, so its formatting, hyphen included, is
            // part of the test.
            Assert.Equal("556000-1234", k1.OrganizationId.ToString());
            // Without a postal code all of the field is the city.
            Assert.Equal("", api.Customers["K2"].ZipCode);
            Assert.Equal("London", api.Customers["K2"].City);
        }

        [Fact]
        public void Suppliers()
        {
            var api = Sample.Open(Midsummer);

            Assert.Equal(new[] { "L1", "L2" }, api.Suppliers.Select(s => s.Id));
            Assert.Equal("Lieferant GmbH", api.Suppliers["L2"].Name);
        }

        [Fact]
        public void CustomerInvoicesOpenOrSettledThisYear()
        {
            var api = Sample.Open(Midsummer);

            // Single asserts that all customer invoices fall under exactly one group. The same
            // group is reached below through the indexer with account id 1510.
            var receivables = api.CustomerInvoices.Single();
            Assert.Equal("Kundfordringar", receivables.Name);
            Assert.Equal(new[] { 1001, 1002 }, receivables.Select(i => i.Id));
            var open = receivables.First();
            Assert.Equal("Kund Ett AB", open.Customer.Name);
            Assert.Equal(12500m, open.OriginalAmountInCurrency);
            Assert.Null(open.SettledDate);
            var foreign = api.CustomerInvoices["1510"].Last();
            Assert.Equal("EUR", foreign.Currency);
            Assert.Equal(1000m, foreign.OriginalAmountInCurrency);
            // For the currency invoice the two amounts differ: 10500 divided by 1000 gives the
            // rate of 10.5 that the sample data implies.
            Assert.Equal(10500m, foreign.OriginalAmount);
            Assert.Equal(new DateTime(2019, 1, 10), foreign.SettledDate);
        }

        [Fact]
        public void SupplierInvoicesOpenOrSettledThisYear()
        {
            var api = Sample.Open(Midsummer);

            var payables = api.SupplierInvoices.Single();
            Assert.Equal("2440", payables.Account.Id);
            // The gap at 2 is asserted as it stands, so any extra invoice showing up in this list
            // fails the test.
            Assert.Equal(new[] { 1, 3 }, payables.Select(i => i.Id));
            var foreign = api.SupplierInvoices["2440"].Last();
            Assert.Equal("Lieferant GmbH", foreign.Supplier.Name);
            Assert.Equal("R-77", foreign.InvoiceNumber);
            Assert.Equal("EUR", foreign.Currency);
            Assert.Equal(300m, foreign.OriginalAmountInCurrency);
            Assert.Equal(new DateTime(2019, 2, 1), foreign.SettledDate);
            // The first invoice in the list is the open one, while the last, checked above, is
            // settled.
            Assert.Null(payables.First().SettledDate);
        }
    }
}
