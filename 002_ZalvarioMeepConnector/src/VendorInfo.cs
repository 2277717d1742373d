/*
 * Holds a vendor's name, address, contact and payment totals, and loads vendors with qualifying
 * payments from a company database. GetVendors runs one SQL query that takes each active vendor's
 * remit-to address, falling back to the primary address, and totals its check, credit card and EFT
 * payments in a date range. The query also notes the type of the latest payment. Rows are yielded
 * lazily as VendorInfo objects, and phone number and extension are derived from the private Phone1
 * value through Utils.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Zalvario.Meep.Connector
{
    public class VendorInfo
    {
        #region Properties

        /// <summary>
        /// Filled from PM00200.VENDORID with surrounding spaces trimmed.
        /// </summary>
        public string VendorID { get; set; }

        ///<summary> Gets/sets the vendor name</summary>
        public string VendorName { get; set; }

        ///<summary> Gets/sets the vendor address line 1</summary>
        public string VendorStreetAddress { get; set; }

        ///<summary> Gets/sets the vendor city</summary>
        public string VendorCity { get; set; }

        ///<summary> Gets/sets the vendor state</summary>
        public string VendorState { get; set; }

        ///<summary> Gets/sets the vendor postal code</summary>
        public string VendorPostalCode { get; set; }

        ///<summary> Gets/sets the country code</summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// Gets the vendor phone number (first 10 digits from phone1)
        /// </summary>
        public string VendorPhone => Utils.PhonePart(this.Phone1);

        /// <summary>
        /// Gets the vendor phone extension (only digits past 10th, truncated leading zeros)
        /// </summary>
        string Extension => Utils.ExtensionPart(this.Phone1);

        /// <summary>
        /// Gets or sets the tax identification number
        /// </summary>
        public string TaxId { get; set; }

        ///<summary>Gets/sets vendor's primary email address </summary>
        public string Email { get; set; }

        /// <summary> Gets/sets the email address 2 </summary>
        string Email2 { get; set; }

        /// <summary>
        /// Gets/sets the main vendor contact name as provided in the GP address scroll
        /// </summary>
        public string Contact_Name { get; set; }

        /// <summary>Gets/sets the primary phone number </summary>
        string Phone1 { get; set; }

        /// <summary>Gets/sets the fax number </summary>
        string Fax { get; set; }

        ///<summary>Gets/sets the total amount paid to the vendor in the period </summary>
        public decimal AnnualSpend { get; set; }

        ///<summary>Gets/sets the number of payments in the period </summary>
        public int PaymentCount { get; set; }

        ///<summary>Gets/sets the amount paid by EFT in the period </summary>
        public decimal EftAmount { get; set; }

        ///<summary>Gets/sets the number of EFT payments in the period </summary>
        public int EftCount { get; set; }

        ///<summary>Gets/sets the amount paid by credit card in the period </summary>
        public decimal CcardAmount { get; set; }

        ///<summary>Gets/sets the number of credit card payments in the period </summary>
        public int CcardCount { get; set; }

        ///<summary>Gets/sets the vendor address line 2 </summary>
        string AddressLine2 { get; set; }

        ///<summary>Gets/sets the vendor address line 3 </summary>
        string AddressLine3 { get; set; }

        /// <summary>
        /// Holds Check, Credit Card or EFT, taken from the payment type of the vendor's latest
        /// qualifying payment in the cross apply, which is ordered by document date descending.
        /// When two payments share a date, the server's choice decides.
        /// </summary>
        public string Last_Payment_Type { get; set; }
        #endregion Properties

        #region  External


        /// <summary>
        /// Overload that fixes the period to the year ending at the start of the current month.
        /// </summary>
        public static IEnumerable<VendorInfo> GetVendors(SqlConnection sqlConnection, string dbName)
        {
            // With today in month M of year Y, dateTo is day 1 of M in Y and dateFrom is day 1 of
            // M in Y-1. Both are at midnight and the SQL bounds are inclusive, so a payment dated
            // on day 1 of the current month also counts.
            var dateTo = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            var dateFrom = new DateTime(DateTime.Today.Year - 1, DateTime.Today.Month, 1);
            return GetVendors(sqlConnection, dbName, dateFrom, dateTo);
        }
        /// <summary>
        /// Gets the active vendors with check, credit card or EFT payments in the specified period
        /// </summary>
        public static IEnumerable<VendorInfo> GetVendors(SqlConnection sqlConnection, string dbName, DateTime dateFrom, DateTime dateTo)
        {
            // One command serves both the table check and the main query; the connection must
            // already be open, since nothing here opens it.
            using (var command = sqlConnection.CreateCommand())
            {
                // The table name is not qualified with dbName, so the check looks at the
                // connection's current database. When the table exists, the query also joins
                // MEEP_VendorEnrollment and drops vendors whose MEEP_EnrollmentStatus is 1;
                // without it, enrollment is ignored.
                var sql = @"SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'MEEP_CompanyStatus_SETP'";
                command.CommandText = sql;
                bool meepSetupPresent = ((int)command.ExecuteScalar()) > 0;

                // The name is wrapped in brackets with each ] doubled, so a]b becomes [a]]b] and
                // stays one identifier when spliced into the SQL. A null or empty name is left as
                // is.
                var database = string.IsNullOrEmpty(dbName) ? dbName : "[" + dbName.Replace("]", "]]") + "]";

                // Reads the functional currency from MC40000, or an empty string. For each vendor
                // in PM00200 it prefers remit-to address fields over primary ones and takes the
                // email row for the address code found. The spend subquery and the cross apply
                // share the same filters: document type 6, dates in range, batch source matching
                // the LIKE pattern, payment types 0, 2 or 3, vendor absent from SY03100, blank or
                // functional currency, and not voided. Only vendors with status 1 and a positive
                // total remain, and the cross apply drops any vendor without a qualifying payment.
                sql = "declare @FuncCurr char(15)" + System.Environment.NewLine +
                      "set @FuncCurr = isnull((select top 1 FUNLCURR from " + database + ".dbo.MC40000), '')" + System.Environment.NewLine +
                      "SELECT VendorName = vnd.VNDCHKNM" + System.Environment.NewLine +
                      "   , VendorID = vnd.VENDORID" + System.Environment.NewLine +
                      "   , TaxId = vnd.TXIDNMBR" + System.Environment.NewLine +
                      "	, Email1 = ISNULL(inet.INET1, ''), Email2 = ''" + System.Environment.NewLine +
                      "	, ContactName = coalesce(rmt.VNDCNTCT, prm.VNDCNTCT, '')" + System.Environment.NewLine +
                      "	, Phone1 = coalesce(rmt.PHNUMBR1, prm.PHNUMBR1, '')" + System.Environment.NewLine +
                      "	, Fax = coalesce(rmt.FAXNUMBR, prm.FAXNUMBR, '')" + System.Environment.NewLine +
                      "	, City = coalesce(rmt.CITY, prm.CITY, '')" + System.Environment.NewLine +
                      "	, [State] = coalesce(rmt.[STATE], prm.[STATE], '')" + System.Environment.NewLine +
                      "	, ZipCode = coalesce(rmt.ZIPCODE, prm.ZIPCODE, '')" + System.Environment.NewLine +
                      "	, CountryCode = coalesce(rmt.CCode, prm.CCode, '')" + System.Environment.NewLine +
                      "	, AddressLine1 = coalesce(rmt.ADDRESS1, prm.ADDRESS1, '')" + System.Environment.NewLine +
                      "	, AddressLine2 = coalesce(rmt.ADDRESS2, prm.ADDRESS2, '')" + System.Environment.NewLine +
                      "	, AddressLine3 = coalesce(rmt.ADDRESS3, prm.ADDRESS3, '')" + System.Environment.NewLine +
                      "  , AnnualSpend = spend.Amount " + System.Environment.NewLine +
                      "  , PaymentCount = spend.PaymentCount " + System.Environment.NewLine +
                      "  , EftAmount = spend.EftAmount " + System.Environment.NewLine +
                      "  , EftCount = spend.EftCount " + System.Environment.NewLine +
                      "  , CcardAmount = spend.CcardAmount " + System.Environment.NewLine +
                      "  , CcardCount = spend.CcardCount " + System.Environment.NewLine +
                      "  , LastPaymentType = case lstp.PYENTTYP " + System.Environment.NewLine +
                      "                      when 0 then 'Check' " + System.Environment.NewLine +
                      "                      when 2 then 'Credit Card'" + System.Environment.NewLine +
                      "                      when 3 then 'EFT'" + System.Environment.NewLine +
                      "                      else 'Other' end" + System.Environment.NewLine +
                      "FROM " + database + ".dbo.PM00200 vnd " + System.Environment.NewLine +
                      "left join " + database + ".dbo.PM00300 rmt on rmt.VENDORID = vnd.VENDORID and rmt.ADRSCODE = vnd.VADCDTRO " + System.Environment.NewLine +
                      "left join " + database + ".dbo.PM00300 prm on prm.VENDORID = vnd.VENDORID and prm.ADRSCODE = vnd.VADDCDPR " + System.Environment.NewLine +
                      "left join " + database + ".dbo.SY01200 inet on inet.Master_Type = 'VEN' AND inet.Master_ID = vnd.VENDORID AND inet.ADRSCODE = isnull (rmt.ADRSCODE, prm.ADRSCODE) " +
                      "left join (select VENDORID, Amount = sum(pmt.DOCAMNT), PaymentCount = count(*)" + System.Environment.NewLine +
                      "             , EftAmount = sum(case when pmt.PYENTTYP = 3 then pmt.DOCAMNT else 0 end)" + System.Environment.NewLine +
                      "             , EftCount = sum(case when pmt.PYENTTYP = 3 then 1 else 0 end)" + System.Environment.NewLine +
                      "             , CcardAmount = sum(case when pmt.PYENTTYP = 2 then pmt.DOCAMNT else 0 end)" + System.Environment.NewLine +
                      "             , CcardCount = sum(case when pmt.PYENTTYP = 2 then 1 else 0 end)" + System.Environment.NewLine +
                      "             from " + database + ".dbo.PM30200 pmt" + System.Environment.NewLine +
                      "            where pmt.DOCTYPE = 6 and pmt.DOCDATE >= @DateFrom and pmt.DOCDATE <= @DateTo " + System.Environment.NewLine +
                      "              and BCHSOURC LIKE '%_Cchecks'" + System.Environment.NewLine +
                      "              and PYENTTYP in (0, 2, 3)" + System.Environment.NewLine +
                      "              and pmt.VENDORID not in (select VENDORID from " + database + ".dbo.SY03100)" + System.Environment.NewLine +
                      "              and (CURNCYID = '' or CURNCYID = @FuncCurr)" + System.Environment.NewLine +
                      "              and VOIDED = 0" + System.Environment.NewLine +
                      "\t\t\t  group by VENDORID) spend on vnd.VENDORID = spend.VENDORID" + System.Environment.NewLine +
                      (meepSetupPresent ? "left join " + database + ".dbo.MEEP_VendorEnrollment enrl on enrl.VENDORID = vnd.VENDORID " : string.Empty) +
                      "cross apply (select top 1 * from " + database + ".dbo.PM30200 pmt" + System.Environment.NewLine +
                      "              where pmt.VENDORID = spend.VENDORID" + System.Environment.NewLine +
                      "                and pmt.DOCTYPE = 6 and pmt.DOCDATE >= @DateFrom and pmt.DOCDATE <= @DateTo " + System.Environment.NewLine +
                      "                and BCHSOURC LIKE '%_Cchecks'" + System.Environment.NewLine +
                      "                and PYENTTYP in (0, 2, 3)" + System.Environment.NewLine +
                      "                and pmt.VENDORID not in (select VENDORID from " + database + ".dbo.SY03100)" + System.Environment.NewLine +
                      "                and (CURNCYID = '' or CURNCYID = @FuncCurr)" + System.Environment.NewLine +
                      "                and VOIDED = 0" + System.Environment.NewLine +
                      "             Order by pmt.DOCDATE desc) lstp" + System.Environment.NewLine +
                      "WHERE vnd.VENDSTTS = 1 and isnull(spend.Amount, 0) > 0" + System.Environment.NewLine +
                      (meepSetupPresent ? " and isnull(enrl.MEEP_EnrollmentStatus, 0) <> 1" : string.Empty);

                command.CommandText = sql;
                command.Parameters.AddWithValue("@DbName", dbName);
                // Only values are bound as parameters; the database name goes into the text
                // through the bracketed identifier built above.
                command.Parameters.AddWithValue("@DateFrom", dateFrom);
                command.Parameters.AddWithValue("@DateTo", dateTo);

                // Because the method is an iterator, no SQL runs until the first item is
                // requested. The command and reader then stay open while the caller enumerates,
                // and disposing the enumerator early closes them.
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The casts expect no NULLs. Address, contact and email columns are
                        // coalesced to empty strings in the SQL, and the spend columns are
                        // non-null because the WHERE keeps only rows with a positive spend total.
                        // count(*) and the 1-or-0 sums arrive as int.
                        var item = new VendorInfo
                        {
                            VendorName = ((string)reader["VendorName"]).Trim(),
                            VendorCity = ((string)reader["City"]).Trim(),
                            VendorState = ((string)reader["State"]).Trim(),
                            VendorPostalCode = ((string)reader["ZipCode"]).Trim(),
                            CountryCode = ((string)reader["CountryCode"]).Trim(),
                            VendorStreetAddress = ((string)reader["AddressLine1"]).Trim(),
                            AddressLine2 = ((string)reader["AddressLine2"]).Trim(),
                            AddressLine3 = ((string)reader["AddressLine3"]).Trim(),
                            TaxId = ((string)reader["TaxId"]).Trim(),
                            AnnualSpend = (decimal)reader["AnnualSpend"],
                            PaymentCount = (int)reader["PaymentCount"],
                            EftAmount = (decimal)reader["EftAmount"],
                            EftCount = (int)reader["EftCount"],
                            CcardAmount = (decimal)reader["CcardAmount"],
                            CcardCount = (int)reader["CcardCount"],
                            VendorID = ((string)reader["VendorID"]).Trim(),
                            Email = ((string)reader["Email1"]).Trim(),
                            Email2 = ((string)reader["Email2"]).Trim(),
                            Contact_Name = ((string)reader["ContactName"]).Trim(),
                            Phone1 = ((string)reader["Phone1"]).Trim(),
                            Fax = ((string)reader["Fax"]).Trim(),
                            Last_Payment_Type = ((string)reader["LastPaymentType"]).Trim()
                        };
                        // Each row is handed to the caller before the next is read, so a caller
                        // that stops early leaves the remaining rows unread.
                        yield return item;
                    }
                    reader.Close();
                }
            }
        }

        #endregion
    }
}
