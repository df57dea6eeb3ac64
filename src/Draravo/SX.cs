using Draravo.CommonTypes;
using Potens.Interface;
using PotensDatabase;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Draravo
{
    /// <summary>
    /// Saldovariabler.
    /// </summary>
    public class SX
    {
        /// <summary>
        /// Shared by every instance, so the first caller in the process guards the cache load for
        /// all instances, not just its own.
        /// </summary>
        private static readonly object loadLock = new object();
        private VelveNia _api;
        /// <summary>
        /// All eight caches are filled together by LoadMonthlyChanges and stay null until then; the
        /// lock method checks this one only, so it must stay the last one that could be null.
        /// </summary>
        private Cache _allMonthlyChanges; 
        private Cache _allMonthlyChangesIB;
        private Cache _allMonthlyChangesKst;
        private Cache _allMonthlyChangesIBKst;
        private Cache _allMonthlyChangesProj;
        private Cache _allMonthlyChangesIBProj;

        private Cache _allMonthlyBudget;
        private Cache _allMonthlyBudgetKst;

        /// <summary>
        /// Values past KVANT are powers of two, but the code only compares them one at a time,
        /// never as combined flags.
        /// </summary>
        public enum METADIM
        {
            /// <summary>
            /// Belopp
            /// </summary>
            BEL = 0,
            /// <summary>
            /// Kvantitet
            /// </summary>
            KVANT = 1,
            /// <summary>
            /// Ingående
            /// </summary>
            IB = 2,
            /// <summary>
            /// Löpande
            /// </summary>
            LOPANDE = 4,
            /// <summary>
            /// Bokslutstransaktioner rad 1 
            /// </summary>
            BOKSL_1 = 8,
            /// <summary>
            /// Bokslutstransaktioner rad 2
            /// </summary>
            BOKSL_2 = 16,
            ARSBUDG = 64,
            /// <summary>
            /// Budgetsaldon. 
            /// </summary>
            BUDG = 128,
            /// <summary>
            /// Kontoavslut
            /// </summary>
            KONTOAVSL = 256,
        };

        public SX(VelveNia api)
        {
            _api = api;
        }

        /// <summary>
        /// Beräknar ingående årsbalans.
        /// </summary>
        /// <param name="konto"></param>
        /// <param name="arsstart"></param>
        /// <param name="dimspec"></param>
        /// <returns></returns>
        private decimal IngaendeArsbalans(Account konto, Manad arsstart, DimSpec dimspec = null)
        {
            // Result accounts always open a year at zero; only balance accounts carry a balance
            // over.
            if (konto.IsResultatkonto)
                return decimal.Zero;

            // For the first month of the primary fiscal year, when the second year is open, the
            // opening balance is the previous month's closing balance and not the stored IB row.
            if(arsstart.StartDatum == _api.PrimaryFiscalYear.Start)
                {
                if(_api.PrimaryFiscalYear.IsSecondOpen)
                    return UtgaendePeriodsaldo(konto, arsstart.Foregaende, dimspec);
                else
                    return IB(konto, arsstart, dimspec);
                }
            else
                return IB(konto, arsstart, dimspec);
        }

        /// <summary>
        /// Runs once. Later calls return at once because _allMonthlyChanges is already set. It is
        /// set last, so a load that throws part-way is done again in full by the next call.
        /// </summary>
        private void LoadMonthlyChanges()
        {
            lock (loadLock)
            {
                if (_allMonthlyChanges != null)
                    return;

                _allMonthlyChangesIB = LoadMonthlyChangesForDim(METADIM.IB, Specpaket.DIM.DIM_HUVUDKONTO);
                _allMonthlyChangesKst = LoadMonthlyChangesForDim(METADIM.LOPANDE, Specpaket.DIM.DIM_KST);
                _allMonthlyChangesIBKst = LoadMonthlyChangesForDim(METADIM.IB, Specpaket.DIM.DIM_KST);
                _allMonthlyChangesProj = LoadMonthlyChangesForDim(METADIM.LOPANDE, Specpaket.DIM.DIM_PROJ);
                _allMonthlyChangesIBProj = LoadMonthlyChangesForDim(METADIM.IB, Specpaket.DIM.DIM_PROJ);

                _allMonthlyBudget = LoadMonthlyBudgetForDim(METADIM.LOPANDE, Specpaket.DIM.DIM_HUVUDKONTO);
                _allMonthlyBudgetKst = LoadMonthlyBudgetForDim(METADIM.LOPANDE, Specpaket.DIM.DIM_KST);
                _allMonthlyChanges = LoadMonthlyChangesForDim(METADIM.LOPANDE, Specpaket.DIM.DIM_HUVUDKONTO);
            }
        }



        /// <summary>
        /// Writes every account, period and value of a cache to the console, one line per month.
        /// </summary>
        private void Dump(string header, Cache cache)
        {
            
            Console.WriteLine($"{header}");

            foreach(var kv in cache)
            {
                foreach(var manad in kv.Value)
                {
                    Console.WriteLine($"   {kv.Key}, {manad.Key}, {manad.Value}");
                }
            }

        }

            /// <summary>
            /// Builds account to month to net amount (debit minus credit) from PERSALDO rows of one
            /// dimension and metadim. A missing Dsaldo or Ksaldo counts as zero, so Dsaldo 500 with
            /// Ksaldo 200 gives 300.
            /// </summary>
            private Cache LoadMonthlyChangesForDim(METADIM metadim, Specpaket.DIM dim)
        {
            var kontotsManadsforandringar = new Cache();

            foreach (PERSALDO p in _api.Context.PERSALDO)
            {
                decimal netAmount = decimal.Zero;
                if (p.Dsaldo != null)
                    netAmount = netAmount + p.Dsaldo.Value;
                if (p.Ksaldo != null)
                    netAmount = netAmount - p.Ksaldo.Value;


                // Both enums are compared as ints because the row columns are of a different type.
                if ((int)p.Dim == (int)dim && (int)p.Metadim == (int)metadim)
                {
                    var ao = new AccountObj(_api.TranslateAccount(p.Kontonr), p.Spec);
                    SortedDictionary<int, decimal> monthlyValues;

                    // Kontrollera om kcache innehåller detta konto, annars lägg till
                    if (kontotsManadsforandringar.ContainsKey(ao))
                        monthlyValues = kontotsManadsforandringar[ao];
                    else
                    {
                        monthlyValues = new SortedDictionary<int, decimal>();
                        kontotsManadsforandringar.Add(ao, monthlyValues);
                    }

                    // Add throws if the same account and spec has two rows for one period, so
                    // duplicates stop the whole load.
                    monthlyValues.Add(p.Period, netAmount);

                }
            }
            return kontotsManadsforandringar;
        }

        /// <summary>
        /// A null budget value adds nothing. A month already present is summed, so several budget
        /// rows for one account add up.
        /// </summary>
        private void AddMonthlyBudget(SortedDictionary<int, decimal> monthlyValues, Manad manad, decimal? b)
        {
            if (b.HasValue)
            {
                if(monthlyValues.ContainsKey(manad.ToInt()))
                {
                    monthlyValues[manad.ToInt()] = monthlyValues[manad.ToInt()] + (decimal)b;
                }
                else
                {
                    monthlyValues.Add(manad.ToInt(), b.Value);
                }
            }
        }

        private Cache LoadMonthlyBudgetForDim(METADIM metadim, Specpaket.DIM dim)
        {
            
            var kontotsManadsforandringar = new Cache();

            foreach (BUDGET b in _api.Context.BUDGET)
            {
                // Account-level and cost-centre rows both count toward the account-level budget;
                // cost-centre rows count toward the cost-centre budget as well, but only when Spec
                // is set.
                if((b.Dim == (int)Specpaket.DIM.DIM_HUVUDKONTO || b.Dim == (int)Specpaket.DIM.DIM_KST) && dim == Specpaket.DIM.DIM_HUVUDKONTO)
                {
                    var ao = new AccountObj(_api.TranslateAccount(b.Kontonr1), null);

                    SortedDictionary<int, decimal> kontotsManadsSaldon = GetBudgetCache(kontotsManadsforandringar, ao);

                    AddBudgetValues(b, kontotsManadsSaldon);
                }
                else if(b.Dim == (int)Specpaket.DIM.DIM_KST && dim == Specpaket.DIM.DIM_KST)
                {
                    if(b.Spec != null)
                    {
                        var ao = new AccountObj(_api.TranslateAccount(b.Kontonr1), b.Spec);

                        SortedDictionary<int, decimal> kontotsManadsSaldon = GetBudgetCache(kontotsManadsforandringar, ao);

                        AddBudgetValues(b, kontotsManadsSaldon);
                    }
                }

            }
            return kontotsManadsforandringar;

        }

        /// <summary>
        /// Returns the month dictionary for the account, creating and registering an empty one the
        /// first time it is asked for.
        /// </summary>
        private static SortedDictionary<int, decimal> GetBudgetCache(Cache cache, AccountObj ao)
        {
            SortedDictionary<int, decimal> kontotsManadsSaldon;
            // Kontrollera om kcache innehåller detta konto, annars lägg till
            if (cache.ContainsKey(ao))
                kontotsManadsSaldon = cache[ao];
            else
            {
                kontotsManadsSaldon = new SortedDictionary<int, decimal>();
                cache.Add(ao, kontotsManadsSaldon);
            }

            return kontotsManadsSaldon;
        }
        private void AddBudgetValues(BUDGET b, SortedDictionary<int, decimal> kontotsManadsSaldon)
        {
            // B1..B18 map in order onto the months of the primary fiscal year. A year longer than
            // 18 months would run past the array, and months after the year's last month are never
            // read.
            decimal?[] v = new decimal?[18];

            v[0] = b.B1;
            v[1] = b.B2;
            v[2] = b.B3;
            v[3] = b.B4;
            v[4] = b.B5;
            v[5] = b.B6;
            v[6] = b.B7;
            v[7] = b.B8;
            v[8] = b.B9;
            v[9] = b.B10;
            v[10] = b.B11;
            v[11] = b.B12;
            v[12] = b.B13;
            v[13] = b.B14;
            v[14] = b.B15;
            v[15] = b.B16;
            v[16] = b.B17;
            v[17] = b.B18;

            int idx = 0;
            foreach (Manad m in _api.Context.PrimaryFiscalYear.Months)
            {
                AddMonthlyBudget(kontotsManadsSaldon, m, v[idx]);
                idx++;
            }
        }

        /// <summary>
        /// Hämtar månadsförändringar för angivet konto och DimSpec (kst, projnr).
        /// </summary>
        /// <param name="metadim"></param>
        /// <param name="dimspec"></param>
        /// <param name="konto"></param>
        /// <returns></returns>
        private SortedDictionary<int,decimal> CacheFromDimSpec(METADIM metadim, DimSpec dimspec, Account konto)
        {
            // Makes sure the caches are loaded before any lookup.
            LoadMonthlyChanges();
            
            Cache cache;

                
                // avgör vilken dimension vi ska söka på.
                Specpaket.DIM dim = Specpaket.DIM.DIM_HUVUDKONTO;

                // Only IB and LOPANDE have caches. Any other metadim, or a dimspec that is neither
                // KST nor PROJ, returns null, which callers read as a zero balance.
                if (metadim == METADIM.IB)
                {
                    if (dimspec == null)
                    {
                        dim = Specpaket.DIM.DIM_HUVUDKONTO;
                        cache = _allMonthlyChangesIB;
                    }
                    else if (dimspec.Dim == Specpaket.DIM.DIM_KST)
                    {
                        dim = dimspec.Dim;
                        cache = _allMonthlyChangesIBKst;
                    }
                    else if (dimspec.Dim == Specpaket.DIM.DIM_PROJ)
                    {
                        dim = dimspec.Dim;
                        cache = _allMonthlyChangesIBProj;
                    }
                    else
                    {
                        cache = null;
                    }
                }
                else if (metadim == METADIM.LOPANDE)
                {
                    if (dimspec == null)
                    {
                        dim = Specpaket.DIM.DIM_HUVUDKONTO;
                        cache = _allMonthlyChanges;
                    }
                    else if (dimspec.Dim == Specpaket.DIM.DIM_KST)
                    {
                        dim = dimspec.Dim;
                        cache = _allMonthlyChangesKst;
                    }
                    else if (dimspec.Dim == Specpaket.DIM.DIM_PROJ)
                    {
                        dim = dimspec.Dim;
                        cache = _allMonthlyChangesProj;
                    }
                    else
                    {
                        cache = null;
                    }
                } else
                {
                    cache = null;
                }


                // The account-level key has no object id. A cost-centre or project key puts
                // dimspec.Id in it so it matches the Spec used when loading.
                var ao = new AccountObj(konto.Id, null);
                if (dim != Specpaket.DIM.DIM_HUVUDKONTO)
                    ao.ObjId = dimspec.Id;

                // Läs in kostandscache för detta konto
                if (cache == null || !cache.ContainsKey(ao))
                    return null;

                return cache[ao];
            
        }

        /// <summary>
        /// Hämtar månadsbudget för angivet konto och DimSpec (kst).
        /// </summary>
        /// <param name="dimspec"></param>
        /// <param name="konto"></param>
        /// <returns></returns>
        private SortedDictionary<int, decimal> BudgetCacheFromDimSpec(DimSpec dimspec, Account konto)
        {
            // Budget exists only at account level and by cost centre; a project dimspec gives
            // null.
            LoadMonthlyChanges();

            Cache cache;


            // avgör vilken dimension vi ska söka på.
            Specpaket.DIM dim = Specpaket.DIM.DIM_HUVUDKONTO;

        
                if (dimspec == null)
                {
                    dim = Specpaket.DIM.DIM_HUVUDKONTO;
                    cache = _allMonthlyBudget;
                }
                else if (dimspec.Dim == Specpaket.DIM.DIM_KST)
                {
                    dim = dimspec.Dim;
                    cache = _allMonthlyBudgetKst;
                }
                else 
                {
                    cache = null;
                }

            var ao = new AccountObj(konto.Id, null);
            if (dim != Specpaket.DIM.DIM_HUVUDKONTO)
                ao.ObjId = dimspec.Id;

                // Läs in kostandscache för detta konto
                if (cache == null || !cache.ContainsKey(ao))
                    return null;

                return cache[ao];
            

            
        }

        #region Wrapper functions 
        /// <summary>
        /// Beräknar periodsaldon mellan angivna perioder.
        /// </summary>
        /// <param name="konto"></param>
        /// <param name="startmanad"></param>
        /// <param name="slutmanad"></param>
        /// <param name="dimspec"></param>
        /// <returns></returns>
        public decimal Periodsaldo(Account konto, Manad startmanad, Manad slutmanad, DimSpec dimspec = null)
        {
            var kontotsManadsforandringar = CacheFromDimSpec(METADIM.LOPANDE, dimspec, konto);

            // Om null. Konto, periodens månadsändring, finns ej i kontorapporten, 
            // troligtvis pga att kontot ej finns i planen "from scratch".
            if (kontotsManadsforandringar == null)
                return decimal.Zero;

            // Summera alla månadsändringar.
            decimal sum = decimal.Zero;
            // Months with no entry count as zero. If startmanad is later than slutmanad, the loop
            // does not run and the result is zero.
            for (Manad m = startmanad; m <= slutmanad; m = m.Nesta)
            {
                if(kontotsManadsforandringar.ContainsKey(m.ToInt()))
                    sum = sum + kontotsManadsforandringar[m.ToInt()];
            }


            return sum;
        }

        /// <summary>
        /// Beräknar ingående balansen för angiven månad.
        /// </summary>
        /// <param name="konto"></param>
        /// <param name="manad"></param>
        /// <param name="dimspec"></param>
        /// <returns></returns>
        private decimal IB(Account konto, Manad manad, DimSpec dimspec = null)
        {
            // IB rows hold one value per period; the month's own stored value is returned, not a
            // running sum.
            var kontotsIbManadsforandringar = CacheFromDimSpec(METADIM.IB, dimspec, konto);


            // Om null. Konto, periodens månadsändring, finns ej i kontorapporten, 
            // troligtvis pga att kontot ej finns i planen "from scratch".
            if (kontotsIbManadsforandringar == null)
            {
                return decimal.Zero;
            }

            if (kontotsIbManadsforandringar.ContainsKey(manad.ToInt()))
                return kontotsIbManadsforandringar[manad.ToInt()];
            else
                return decimal.Zero;
        }

        public decimal Budgetsaldo(Account konto, Manad startmanad, Manad slutmanad, DimSpec dimspec = null)
        {
            var kontotsManadsBudget = BudgetCacheFromDimSpec(dimspec, konto);

            // Om null. Konto, periodens månadsändring, finns ej i kontorapporten, 
            // troligtvis pga att kontot ej finns i planen "from scratch".
            if (kontotsManadsBudget == null)
                return decimal.Zero;

            // Summera alla månadsändringar.
            decimal sum = decimal.Zero;
            for (Manad m = startmanad; m <= slutmanad; m = m.Nesta)
            {
                if (kontotsManadsBudget.ContainsKey(m.ToInt()))
                    sum = sum + kontotsManadsBudget[m.ToInt()];
            }


            return sum;
        }
        #endregion

        /// <summary>
        /// Beräknar ingående saldo för angivet datum.
        /// </summary>
        /// <param name="konto"></param>
        /// <param name="datum"></param>
        /// <param name="dimspec"></param>
        /// <returns></returns>
        public decimal IngaendeDatumsaldo(Account konto, DateTime datum, DimSpec dimspec = null)
        {
            Manad m = new Manad(datum);
            // On the first day of the month the month's opening balance is enough. Otherwise
            // entries up to the day before are added, so the 15th adds entries from the 1st
            // through the 14th.
            if (m.StartDatum == datum)
            {

                return IngaendePeriodsaldo(konto, m, dimspec);
            }
            else
            {
                return IngaendePeriodsaldo(konto, m, dimspec) + SalderaKonter(konto, m.StartDatum, datum.AddDays(-1), dimspec);
            }
        }

        /// <summary>
        /// Beräknar utgående saldo för angiven datum.
        /// </summary>
        /// <param name="konto"></param>
        /// <param name="datum"></param>
        /// <param name="dimspec"></param>
        /// <returns></returns>
        public decimal UtgaendeDatumsaldo(Account konto, DateTime datum, DimSpec dimspec = null)
        {
            Manad m = new Manad(datum);
            // On the last day of the month the monthly closing balance is used. Otherwise entries
            // up to and including the date are added to the month's opening balance.
            if (m.SlutDatum == datum)
            {
                return UtgaendePeriodsaldo(konto, m, dimspec);
            }
            else
            {
                return IngaendePeriodsaldo(konto, m, dimspec) + SalderaKonter(konto, m.StartDatum, datum, dimspec);
            }
        }

        private decimal SalderaKonter(Account konto, DateTime startdatum, DateTime slutdatum, DimSpec dimspec = null)
        {
            decimal summa = decimal.Zero;

            // The account is matched as TranslateAccount gives it, and a cost centre or project
            // dimspec keeps to that cost centre's or project's entries.
            var arrayKonter = _api.Context.KONTER.Where(k => k.Bokdatum >= startdatum && 
                                                        k.Bokdatum <= slutdatum)
                .AsEnumerable()
                .Where(k => _api.TranslateAccount(k.Kontonr) == konto.Id &&
                            (dimspec == null ||
                             (dimspec.Dim == Specpaket.DIM.DIM_KST && k.Kstnr == dimspec.Id) ||
                             (dimspec.Dim == Specpaket.DIM.DIM_PROJ && k.Projnr == dimspec.Id)));
            foreach(KONTER ko in arrayKonter)
            {
                if (ko.Belopp != null)
                    summa = summa + ko.Belopp.Value;
            }

            return summa;
        }

        

        /// <summary>
        /// Beräknar ingående saldo för angiven månad.
        /// </summary>
        /// <param name="konto"></param>
        /// <param name="manad"></param>
        /// <param name="dimspec"></param>
        /// <returns></returns>
        public decimal IngaendePeriodsaldo(Account konto, Manad manad, DimSpec dimspec = null)
        {
            Manad arsstart = HamtaArsstart(manad);
            

            if (manad == arsstart)
            {
                return IngaendeArsbalans(konto, arsstart, dimspec);
            }
            else
            {
                // Opening balance for a later month is the year's opening balance plus the changes
                // from the year start through the month before. For month 4 of a January year that
                // is IB plus January to March.
                return IngaendeArsbalans(konto, arsstart, dimspec) + Periodsaldo(konto, arsstart, manad.Foregaende, dimspec);

            }

        }

        /// <summary>
        /// Beräknar utgående saldo för angiven månad. 
        /// </summary>
        /// <param name="konto"></param>
        /// <param name="manad"></param>
        /// <param name="dimspec"></param>
        /// <returns></returns>
        public decimal UtgaendePeriodsaldo(Account konto, Manad manad, DimSpec dimspec = null)
        {

            Manad arsstart = HamtaArsstart(manad);

            return IngaendeArsbalans(konto, arsstart, dimspec) + Periodsaldo(konto, arsstart, manad, dimspec);

        }
        private Manad HamtaArsstart(Manad period)
        {
            // Only the primary year and the year before it can be resolved; any other month
            // throws.
            if (_api.Context.PrimaryFiscalYear.IsWithin(period))
            {
                return new Manad(_api.Context.PrimaryFiscalYear.Start);
            }
            else if (_api.Context.PrimaryFiscalYear.PreviousYear != null &&
                _api.Context.PrimaryFiscalYear.PreviousYear.IsWithin(period))
            {
                return new Manad(_api.Context.PrimaryFiscalYear.PreviousYear.Start);
            }
            else
                throw new NotImplementedException("Saldo på månad utanför kända räkenskapsår.");

    
        }
    }
}
