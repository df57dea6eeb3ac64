/*
 * xUnit tests that open the sample company at a date and check fiscal year selection, the chart of
 * accounts, balances by account, cost centre and project, budgets, and Specpaket's period and date
 * setters against the sample's figures. Each test opens its own copy through Sample.Open, some
 * passing SQL as a second argument that changes the data first.
 */
using System;
using System.Linq;
using Draravo.CommonTypes;
using Xunit;

namespace Draravo.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Falls inside the sample's 2019 fiscal year, so it selects that year as primary.
        /// </summary>
        static readonly DateTime Midsummer = new DateTime(2019, 6, 21);

        [Fact]
        public void SelectCompanyOpensTheFiscalYearThatHoldsTheDate()
        {
            IVelveNia api = Sample.Open(Midsummer);

            Assert.Equal("1000", api.Company.Id);
            Assert.Equal(new DateTime(2019, 1, 1), api.PrimaryFiscalYear.Start);
            Assert.Equal(new DateTime(2019, 12, 31), api.PrimaryFiscalYear.End);
            Assert.Equal(12, api.PrimaryFiscalYear.Months.Count());
            Assert.Equal(new DateTime(2018, 1, 1), api.PrimaryFiscalYear.PreviousYear.Start);
            Assert.Equal("SEK", api.AccountingCurrency);
            Assert.Equal(new DateTime(2019, 12, 31), api.LastCoveredDate);
            Assert.Equal("Fendafen", api.SoftwareProduct.Name);
            Assert.Equal("7.6", api.SoftwareProduct.Version);

            // Switching to a date in 2018 makes that year primary; the sample has no year ending
            // the day before it, so PreviousYear is null.
            api.SetCompany(api.Company, new DateTime(2018, 3, 1));
            Assert.Equal(new DateTime(2018, 1, 1), api.PrimaryFiscalYear.Start);
            Assert.Null(api.PrimaryFiscalYear.PreviousYear);
        }

        [Fact]
        public void ADateInNoFiscalYearIsRefusedAndTheCompanyStays()
        {
            var api = Sample.Open(Midsummer);

            Assert.Throws<ArgumentOutOfRangeException>(() => api.SetCompany(api.Company, new DateTime(2020, 1, 1)));
            // The refused date leaves the 2019 selection in place.
            Assert.Equal(new DateTime(2019, 1, 1), api.PrimaryFiscalYear.Start);
        }

        [Fact]
        public void TheChartOfAccountsIsKeyedByTheTrimmedAccountNumber()
        {
            var api = Sample.Open(Midsummer);

            // Ids come out ascending because the register cache is sorted by key.
            Assert.Equal(new[] { "1510", "1910", "1930", "2440", "3010", "5010", "8999" }, api.Accounts.Select(a => a.Id));
            Assert.Equal("Bank", api.Accounts["1930"].Name);
            Assert.False(api.Accounts["1930"].IsResultatkonto);
            Assert.True(api.Accounts["3010"].IsResultatkonto);
            Assert.True(api.Accounts["8999"].IsResultatkonto);
        }

        [Fact]
        public void BalancesOfTheAccountByYearMonthAndDate()
        {
            var bank = Sample.Open(Midsummer).Accounts["1930"];

            Assert.Equal(100000m, bank.OpeningBalance());
            Assert.Equal(112000m, bank.ClosingBalance());
            Assert.Equal(-3000m, bank.BalanceChange(new Manad(201902)));
            // Opening 100000 plus January's change of 8000 gives 108000; adding February's -3000
            // gives the 105000 opening on 1 March.
            Assert.Equal(108000m, bank.ClosingBalance(new DateTime(2019, 1, 31)));
            Assert.Equal(105000m, bank.OpeningBalance(new DateTime(2019, 3, 1)));
            // Mid-month dates add the month's entries: through the date, or through the day before.
            Assert.Equal(110000m, bank.ClosingBalance(new DateTime(2019, 1, 15)));
            Assert.Equal(110000m, bank.OpeningBalance(new DateTime(2019, 1, 20)));
            // The previous year's last day closes at this year's opening balance, while a date
            // before that year throws.
            Assert.Equal(100000m, bank.ClosingBalance(new DateTime(2018, 12, 31)));
            Assert.Throws<NotImplementedException>(() => bank.ClosingBalance(new DateTime(2017, 12, 31)));
        }

        [Fact]
        public void BalancesOfACostCentreAndAProjectKeepToTheirOwnEntries()
        {
            var api = Sample.Open(Midsummer);
            var sales = api.Accounts["3010"];
            var north = new DimSpec(Specpaket.DIM.DIM_KST, "100");

            // The cost-centre argument limits the balance to entries on cost centre 100.
            Assert.Equal(1000m, api.Accounts["1930"].OpeningBalance(north));
            Assert.Equal(-6000m, sales.BalanceChange(new Manad(201901), north));
            Assert.Equal(-11000m, sales.ClosingBalance(north));
            Assert.Equal(-11000m, sales.ClosingBalance(new DateTime(2019, 3, 20), north));
            Assert.Equal(-10000m, sales.ClosingBalance(new DateTime(2019, 3, 20), new DimSpec(Specpaket.DIM.DIM_PROJ, "P1")));
        }

        [Fact]
        public void WithTheYearBeforeOpenTheOpeningBalanceIsItsClosingBalance()
        {
            // Marks every year open and removes January 2019's opening rows (Metadim 2, IB in the
            // enum), so the opening must come from the year before.
            var api = Sample.Open(Midsummer, "UPDATE RAKENSKAPSAR SET Avslutat = 0; DELETE FROM PERSALDO WHERE Metadim = 2 AND Period = 201901;");

            Assert.True(api.PrimaryFiscalYear.IsSecondOpen);
            Assert.Equal(100000m, api.Accounts["1930"].OpeningBalance());
            Assert.Equal(5000m, api.Accounts["1910"].OpeningBalance());
            // A result account opens the year at zero, not at last year's -20000.
            Assert.Equal(0m, api.Accounts["3010"].OpeningBalance());
        }

        [Fact]
        public void ALoadThatFailsIsNotTakenForZeroBalancesLater()
        {
            // Adds a KST row (Dim 1, Metadim 4) with a NULL Dsaldo and the text '1' as Ksaldo; the
            // second identical assert checks that the ArgumentException repeats rather than
            // leaving empty balances behind.
            var api = Sample.Open(Midsummer, "INSERT INTO PERSALDO VALUES (1, 4, '3010', '100', 201901, NULL, '1');");
            var north = new DimSpec(Specpaket.DIM.DIM_KST, "100");

            Assert.Throws<ArgumentException>(() => api.Accounts["3010"].ClosingBalance(north));
            Assert.Throws<ArgumentException>(() => api.Accounts["3010"].ClosingBalance(north));
        }

        [Fact]
        public void BudgetByMonthForTheAccountAndACostCentre()
        {
            var api = Sample.Open(Midsummer);
            var sales = api.Accounts["3010"];

            Assert.Equal(2500m, api.Accounts["5010"].Budget(new Manad(201903)));
            // The cost centres' rows add up to the account's budget.
            Assert.Equal(-9000m, sales.Budget(new Manad(201903)));
            // Cost centre 100 holds -6000 of March's -9000.
            Assert.Equal(-6000m, sales.Budget(new Manad(201903), new DimSpec(Specpaket.DIM.DIM_KST, "100")));
            // A month without budget rows gives 0.
            Assert.Equal(0m, sales.Budget(new Manad(201904)));
        }

        [Fact]
        public void SpecpaketCoversPeriodsAndDates()
        {
            var spec = new Specpaket(Specpaket.DIM.DIM_KST);
            // A period interval ends on the last day of its end month, here 31 March, and both
            // boundary flags are set.
            spec.SettPeriodintervall(new Manad(201901), new Manad(201903));
            Assert.Equal(new DateTime(2019, 3, 31), spec.slutdatum);
            Assert.True(spec.startgrens && spec.slutgrens);

            spec.SettPeriod(new Manad(201902));
            Assert.Equal(new DateTime(2019, 2, 1), spec.startdatum);
            Assert.Equal(new DateTime(2019, 2, 28), spec.slutdatum);

            // 27 February is not the month's last day, so only startgrens stays true, while both
            // months are still derived from the dates.
            spec.SettDatumintervall(new DateTime(2019, 1, 1), new DateTime(2019, 2, 27));
            Assert.True(spec.startmanad == new Manad(201901) && spec.slutmanad == new Manad(201902));
            Assert.True(spec.startgrens);
            Assert.False(spec.slutgrens);

            spec.SettDatum(new DateTime(2019, 2, 28));
            Assert.False(spec.startgrens);
            Assert.True(spec.slutgrens);

            // The copy constructor carries the dimension, the dates and the flags.
            var copy = new Specpaket(spec);
            Assert.Equal(Specpaket.DIM.DIM_KST, copy.dimension);
            Assert.Equal(spec.startdatum, copy.startdatum);
            Assert.True(copy.slutgrens);
        }
    }
}
