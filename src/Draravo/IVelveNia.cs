/*
 * Declares the surface for one company's bookkeeping data. A company is chosen by id or by object
 * together with a date. The chosen company's fiscal year, accounting currency, last covered date
 * and its account, project, cost unit, invoice, customer, supplier, aggregation, journal and
 * document collections are then read through it.
 */
using System;
using System.Collections.Generic;

namespace Draravo
{
    public interface IVelveNia
    {
        /// <summary>
        /// Both selection methods take a date along with the company.
        /// </summary>
        void SelectCompany(String companyId, DateTime date);
        void SetCompany(Company company, DateTime date);
        SoftwareProduct  SoftwareProduct { get; }
        Company Company { get; }

        // Primary Fiscal Year.
        FiscalYear PrimaryFiscalYear { get; }

        // Hemvaluta.
        string AccountingCurrency { get; }
        // Sista giltiga datum för transaktioner.
        DateTime LastCoveredDate { get; }
        // Entries
        AccountCollection Accounts { get; }
        ProjectCollection Projects { get; }
        CostUnitCollection CostUnits { get; }

        AccountsPayableCollection SupplierInvoices { get; }
        AccountsReceivableCollection CustomerInvoices { get; }

        CustomersCollection Customers { get; }
        SuppliersCollection Suppliers { get; }

        AccountAggregationCollection AccountAggregations { get; }
        JournalCollection Journals { get; }

        // Document processing
        List<Document> Documents { get; }
    }
}
