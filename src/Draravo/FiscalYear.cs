using System;
using System.Collections.Generic;
using System.IO;
using Draravo.CommonTypes;

namespace Draravo
{
    /// <summary>
    /// Räkenskapsår, from Start to End, its last day.
    /// </summary>
    public class FiscalYear
    {
        private readonly bool _avslutat;

        public FiscalYear(FendafenDatabase.RAKENSKAPSAR rakenskapsar, FiscalYear previousYear, string companyDirectory)
        {
            Start = rakenskapsar.Startdat;
            End = rakenskapsar.Slutdat;
            _avslutat = rakenskapsar.Avslutat;
            if (previousYear != null && previousYear.End == Start.AddDays(-1))
            {
                PreviousYear = previousYear;
            }
            // Documents lie in a folder per fiscal year, named by its number (Rekar).
            DocumentDirectoryPath = Path.Combine(companyDirectory, "Dokument", new Manad(Start).ToInt().ToString());
        }

        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }

        /// <summary>
        /// The year that ends the day before Start, or null.
        /// </summary>
        public FiscalYear PreviousYear { get; private set; }

        /// <summary>
        /// True while the year before is not yet closed: its closing balance is then this year's
        /// opening balance.
        /// </summary>
        public bool IsSecondOpen
        {
            get
            {
                return PreviousYear != null && !PreviousYear._avslutat;
            }
        }

        public string DocumentDirectoryPath { get; private set; }

        public IEnumerable<Manad> Months
        {
            get
            {
                for (Manad m = new Manad(Start); m <= new Manad(End); m = m.Nesta)
                {
                    yield return m;
                }
            }
        }

        public bool IsWithin(Manad manad)
        {
            return Start <= manad.StartDatum && manad.StartDatum <= End;
        }
    }
}
