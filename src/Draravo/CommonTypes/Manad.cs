/*
 * Represents a calendar month as one integer, year times 100 plus month, so months compare and
 * hash as plain ints; next and previous months and first and last days go through DateTime, which
 * handles year ends.
 */
using System;

namespace Draravo.CommonTypes
{
    /// <summary>
    /// En kalendermånad, som heltal yyyymm: 201903 är mars 2019.
    /// </summary>
    public struct Manad
    {
        private readonly int _yyyymm;

        public Manad(DateTime datum)
        {
            // The day is dropped: 2019-03-31 and 2019-03-01 both give 201903.
            _yyyymm = datum.Year * 100 + datum.Month;
        }

        public Manad(int yyyymm)
        {
            _yyyymm = yyyymm;
        }

        // Första dagen i månaden.
        public DateTime StartDatum
        {
            get
            {
                // Throws ArgumentOutOfRangeException from DateTime when the integer's last two
                // digits are not 1 to 12; 201903 gives year 201903 / 100 = 2019 and month 201903 %
                // 100 = 3.
                return new DateTime(_yyyymm / 100, _yyyymm % 100, 1);
            }
        }

        // Sista dagen i månaden.
        public DateTime SlutDatum
        {
            get
            {
                // For 201902: 2019-02-01 plus one month is 2019-03-01, less one day is 2019-02-28.
                return StartDatum.AddMonths(1).AddDays(-1);
            }
        }

        public Manad Nesta
        {
            get
            {
                return new Manad(StartDatum.AddMonths(1));
            }
        }

        public Manad Foregaende
        {
            get
            {
                return new Manad(StartDatum.AddMonths(-1));
            }
        }

        public int ToInt()
        {
            return _yyyymm;
        }

        public static bool operator ==(Manad a, Manad b)
        {
            return a._yyyymm == b._yyyymm;
        }

        public static bool operator !=(Manad a, Manad b)
        {
            return a._yyyymm != b._yyyymm;
        }

        public static bool operator <=(Manad a, Manad b)
        {
            // Integer order matches month order while months stay in 1 to 12, as 201912 <= 202001.
            return a._yyyymm <= b._yyyymm;
        }

        public static bool operator >=(Manad a, Manad b)
        {
            return a._yyyymm >= b._yyyymm;
        }

        public override bool Equals(object obj)
        {
            return obj is Manad && ((Manad)obj)._yyyymm == _yyyymm;
        }

        public override int GetHashCode()
        {
            return _yyyymm;
        }
    }
}
