// Stand-in for the accounting program's ledger and balance tables (PotensDatabase), which can't be
// had: each class is one table of the company database, with only the columns Draravo reads.
using System;
using Potens.Interface;

namespace PotensDatabase
{
    /// <summary>
    /// Konteringar: one row of a voucher.
    /// </summary>
    public class KONTER
    {
        public int Rekar { get; set; }
        public int Serie { get; set; }
        public int Vernr { get; set; }
        public int Radnr { get; set; }
        public string Kontonr { get; set; }
        public string Kstnr { get; set; }
        public string Projnr { get; set; }
        public string Dim3 { get; set; }
        public string Dim4 { get; set; }
        public decimal? Belopp { get; set; }
        public decimal? Antal { get; set; }
        public string Valuta { get; set; }
        public decimal? Vbelopp { get; set; }
        public decimal? Vkurs { get; set; }
        public DateTime Verdatum { get; set; }
        public DateTime Bokdatum { get; set; }
    }

    /// <summary>
    /// Konteringar på nivå två.
    /// </summary>
    public class L2KONTER
    {
        public int Rekar { get; set; }
        public int Serie { get; set; }
        public int Vernr { get; set; }
        public int Radnr { get; set; }
        public string Kontonr { get; set; }
        public decimal? Belopp { get; set; }
        public DateTime Bokdat { get; set; }
    }

    /// <summary>
    /// Periodsaldon: debit and credit of one account, or of one of its cost centres or projects
    /// (Spec), in one period (yyyymm).
    /// </summary>
    public class PERSALDO
    {
        public DIM_ENUM Dim { get; set; }
        public METADIM_ENUM Metadim { get; set; }
        public string Kontonr { get; set; }
        public string Spec { get; set; }
        public int Period { get; set; }
        public decimal? Dsaldo { get; set; }
        public decimal? Ksaldo { get; set; }
    }

    /// <summary>
    /// Budget for the months of the fiscal year in order, B1 being its first month.
    /// </summary>
    public class BUDGET
    {
        public int Dim { get; set; }
        public string Kontonr1 { get; set; }
        public string Spec { get; set; }
        public decimal? B1 { get; set; }
        public decimal? B2 { get; set; }
        public decimal? B3 { get; set; }
        public decimal? B4 { get; set; }
        public decimal? B5 { get; set; }
        public decimal? B6 { get; set; }
        public decimal? B7 { get; set; }
        public decimal? B8 { get; set; }
        public decimal? B9 { get; set; }
        public decimal? B10 { get; set; }
        public decimal? B11 { get; set; }
        public decimal? B12 { get; set; }
        public decimal? B13 { get; set; }
        public decimal? B14 { get; set; }
        public decimal? B15 { get; set; }
        public decimal? B16 { get; set; }
        public decimal? B17 { get; set; }
        public decimal? B18 { get; set; }
    }
}
