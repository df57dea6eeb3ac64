// Stand-in for the accounting program's register tables (FendafenDatabase), which can't be had:
// each class is one table of the company database, with only the columns Draravo reads.
using System;

namespace FendafenDatabase
{
    public enum TYPE { BALANS = 0, RESULTAT = 1, RAR = 2 };

    public enum FORT_TYP_ENUM { CUSTOMER_SHARED = 1, SUPPLIER_SHARED = 2 };

    /// <summary>
    /// Företaget: its home currency, and the program and version that wrote the database.
    /// </summary>
    public class FORETAG
    {
        public string Valuta { get; set; }
        public string Program { get; set; }
        public string Version { get; set; }
    }

    /// <summary>
    /// Räkenskapsår, from the first day to the last; Avslutat once the year is closed.
    /// </summary>
    public class RAKENSKAPSAR
    {
        public DateTime Startdat { get; set; }
        public DateTime Slutdat { get; set; }
        public bool Avslutat { get; set; }
    }

    public class KONTO
    {
        public string Kontonr1 { get; set; }
        public string Namn { get; set; }
        public TYPE Typ { get; set; }
        public string Enhet { get; set; }
    }

    /// <summary>
    /// Kontogrupper: a name and its accounts, comma-separated.
    /// </summary>
    public class KONTOGRUPP
    {
        public string Namn { get; set; }
        public string Konton { get; set; }
    }

    /// <summary>
    /// Förteckning över reskontrakonton.
    /// </summary>
    public class FORTECKN
    {
        public string Konto { get; set; }
        public FORT_TYP_ENUM Ftyp { get; set; }
    }

    public class KST
    {
        public string Kstnr { get; set; }
        public string Kstnamn { get; set; }
    }

    public class PROJEKT
    {
        public string Projnr { get; set; }
        public string Projnamn { get; set; }
    }

    public class KUND
    {
        public string Kundnr { get; set; }
        public string Forepers { get; set; }
        public string Adress1 { get; set; }
        public string Adress2 { get; set; }
        public string Postadr { get; set; }
        public string Land { get; set; }
        public string Orgnr { get; set; }
        public string Momsnr { get; set; }
    }

    public class LEV
    {
        public string Levnr { get; set; }
        public string Namn { get; set; }
    }

    public class KUNDFAKT
    {
        public int Faktnr { get; set; }
        public string Kundnr { get; set; }
        public string Fordkonto { get; set; }
        public DateTime Faktdat { get; set; }
        public DateTime ModNetdat { get; set; }
        public decimal Faktbel { get; set; }
        public string Valutakod { get; set; }
        public decimal Vfaktbel { get; set; }
        public bool Reglerad { get; set; }
        public DateTime? Senkondat { get; set; }
    }

    public class LEVFAKT
    {
        public int Anknr { get; set; }
        public string Levnr { get; set; }
        public string Faktnr { get; set; }
        public string Skuldkto { get; set; }
        public DateTime Faktdat { get; set; }
        public DateTime Forfdat { get; set; }
        public decimal Faktbel { get; set; }
        public string Valutakod { get; set; }
        public decimal Vfaktbel { get; set; }
        public bool RestSaknas { get; set; }
        public DateTime? Senkondat { get; set; }
    }

    /// <summary>
    /// Låsta perioder: the dates from Fromdat to Tomdat, locked by Lastav on Lastdat while Last.
    /// </summary>
    public class LAS
    {
        public DateTime Fromdat { get; set; }
        public DateTime Tomdat { get; set; }
        public bool Last { get; set; }
        public string Lastav { get; set; }
        public DateTime Lastdat { get; set; }
    }

    /// <summary>
    /// Radtexter: a document's file name, in the fiscal year that Rekar (yyyymm) starts.
    /// </summary>
    public class RADTEXT
    {
        public int Rekar { get; set; }
        public string Text_OEM { get; set; }
    }
}
