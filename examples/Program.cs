// Opens the sample company from stubs/ and prints, for its primary fiscal year, each account with
// its opening balance, the first month's change and budget, and its closing balance.
using System;
using System.IO;
using Draravo;
using Draravo.CommonTypes;
using Stubs;

string companies = Path.Combine(Path.GetTempPath(), "draravo-example-" + Guid.NewGuid().ToString("N"));
SampleCompany.Create(companies);

IVelveNia api = new VelveNia(companies);
api.SelectCompany(SampleCompany.Id, new DateTime(2019, 6, 30));
var month = new Manad(api.PrimaryFiscalYear.Start);

Console.WriteLine($"Company {api.Company.Id}, {api.PrimaryFiscalYear.Start:yyyy-MM-dd} - {api.PrimaryFiscalYear.End:yyyy-MM-dd}, {api.AccountingCurrency}");
Console.WriteLine($"{"Account",-30}{"Opening",12}{"Change " + month.ToInt(),14}{"Budget",12}{"Closing",12}");
foreach (var account in api.Accounts)
{
    Console.WriteLine($"{account,-30}{account.OpeningBalance(),12:0.00}{account.BalanceChange(month),14:0.00}{account.Budget(month),12:0.00}{account.ClosingBalance(),12:0.00}");
}
