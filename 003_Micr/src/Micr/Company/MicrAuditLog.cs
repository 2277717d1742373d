using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;
using System.Data;
using System.Data.SqlClient;
using Zalvario.Gp.Company;
using Zalvario.ExtensionMethods;
using Zalvario.Sys;
using Zalvario.Purchasing;
using System.IO;
using Zalvario.Classes.HelperClasses;
using Zalvario.Financial;
using Me.Micr.Company;
using Zalvario.Common;
using Zalvario.Common.Classes.ExtensionMethods;
using Micr.BatchProcessing.Classes;
using System.Xml.Linq;
using ZalvarioPE;
using OfficeOpenXml;
using Zalvario.Common.Classes.HelperClasses;
using Zalvario.Meep.Connector;

namespace Micr.Company
{
	/// <summary>
	/// Holds one batch's audit log in memory between the load, commit and print steps. The static
	/// members need no instance and read or write the database directly.
	/// </summary>
	public class MicrAuditLog : IDisposable
	{
		#region Private Members

		/// <summary>
		/// Same text as the literal that the SQL in GetBatchApprovers returns when one approver
		/// slot has more than one payment approver, so callers can compare a result against this
		/// constant.
		/// </summary>
		public const string MultiApproverMessage = "(See Detail)";

		/// <summary>
		/// Company database connection string kept from the constructor. Each instance method opens
		/// its own short-lived connection from it rather than holding one open.
		/// </summary>
		private string _connectionString;

		/// <summary>
		/// Batch-level general information fields. The text before '|' is the stub field name
		/// checked in the stub cache and stored as MeFieldName, and the full string selects the
		/// value in GetGeneralInfoFieldValue. So the four "Company Address|…" entries produce up to
		/// four rows that are all named "Company Address" and are told apart only by their sequence
		/// numbers.
		/// </summary>
		public static List<string> CheckAuditGenInfoFieldNames
		{
			get
			{
				// A new list is built on every read, so a caller can change the result without
				// affecting later reads or other callers.
				return new List<string>
				{
					"Transit Number",
					"Company Location Name",
					"Bank Name",
					"Company Address|1",
					"Company Address|2",
					"Company Address|3",
					"Company Address|CityStateZip"
				};
			}
		}

		/// <summary>
		/// Payment-level fields. Item1 is the stub category, Item2 the field name (its text before
		/// '|' is the stub field), and Item3 true forces the row to be written even when no loaded
		/// stub defines it. Every entry outside the Voucher category needs a case in
		/// GetCheckAuditDocumentDetailFieldValue, which throws for an unknown name. LoadAuditDetail
		/// never writes the Voucher-category entries of this list.
		/// </summary>
		public static List<Tuple<string, string, bool>> CheckAuditDocumentDetailFieldNames
		{
			get
			{
				return new List<Tuple<string, string, bool>>
				{
					new Tuple<string, string, bool>("Logical Fields", "Signature File 1", false),
					new Tuple<string, string, bool>("Logical Fields", "Signature File 2", false),
					new Tuple<string, string, bool>("Logical Fields", "Line 1", false),
					new Tuple<string, string, bool>("Logical Fields", "Line 2", false),
					new Tuple<string, string, bool>("Vendor", "Payment Address|1", false),
					new Tuple<string, string, bool>("Vendor", "Payment Address|2", false),
					new Tuple<string, string, bool>("Vendor", "Payment Address|3", false),
					new Tuple<string, string, bool>("Vendor", "Payment Address|CityStateZip", false),
					new Tuple<string, string, bool>("Vendor", "Vendor Check Name", false),
					new Tuple<string, string, bool>("Vendor", "Vendor ID", true),
					new Tuple<string, string, bool>("Payment", "Amount in Words with Word Wrapping", false),
					new Tuple<string, string, bool>("Payment", "Document Date", true),
					new Tuple<string, string, bool>("Payment", "Check Number", true),
					new Tuple<string, string, bool>("Payment", "Payment Number", true),
					new Tuple<string, string, bool>("Payment", "Check Total", true),
					new Tuple<string, string, bool>("Payment", "EFT or Regular Check Total", true),
					new Tuple<string, string, bool>("Voucher", "Discount Taken Total", false),
					new Tuple<string, string, bool>("Voucher", "Net Check Amount", true),
					new Tuple<string, string, bool>("Voucher", "Outstanding Amount", false),
					new Tuple<string, string, bool>("Voucher", "Document Number", false),
					new Tuple<string, string, bool>("Voucher", "Document Date", false),
					new Tuple<string, string, bool>("Voucher", "Transaction Description", true)
				};
			}
		}

		/// <summary>
		/// Fields of the voucher document itself, read through GetVoucherFieldValue and written
		/// once per voucher within a payment. All are optional (Item3 false), so they appear only
		/// where a loaded stub defines them.
		/// </summary>
		public static List<Tuple<string, string, bool>> CheckAuditVoucherFieldNames
		{
			get
			{
				return new List<Tuple<string, string, bool>>
				{
					new Tuple<string, string, bool>("Voucher", "1099 Amount", false),
					new Tuple<string, string, bool>("Voucher", "Document Type", false),
					new Tuple<string, string, bool>("Voucher", "Freight Amount", false),
					new Tuple<string, string, bool>("Voucher", "Misc Charges Amount", false),
					new Tuple<string, string, bool>("Voucher", "Payment Terms ID", false),
					new Tuple<string, string, bool>("Voucher", "Posting Date", false),
					new Tuple<string, string, bool>("Voucher", "Purchase Order Number", false),
					new Tuple<string, string, bool>("Voucher", "Purchases Amount", false),
					new Tuple<string, string, bool>("Voucher", "Shipping Method", false),
					new Tuple<string, string, bool>("Voucher", "Tax Amount", false),
					new Tuple<string, string, bool>("Voucher", "Tax Schedule ID", false),
					new Tuple<string, string, bool>("Voucher", "Trade Discount Amount", false),
					new Tuple<string, string, bool>("Voucher", "TRX Source", false)
				};
			}
		}

		/// <summary>
		/// Apply fields repeated under the GL Distribution category and written after each
		/// qualifying distribution line. GetCheckAuditApplyDetailFieldValue maps each "Voucher …"
		/// name to the same value as its unprefixed apply name. A voucher's first qualifying
		/// distribution gets real values, and later ones get "BLANK" or empty text.
		/// </summary>
		public static List<Tuple<string, string, bool>> CheckAuditApplyDetailGlFieldNames
		{
			get
			{
				return new List<Tuple<string, string, bool>>
				{
					new Tuple<string, string, bool>("GL Distribution", "Enhanced Net Check Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "New Amount Paid (Tech Knowledge 18381)", false),
					new Tuple<string, string, bool>("GL Distribution", "New Document Amount (Tech Knowledge 18381)", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Amount Paid", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Credit Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Credit Document Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Discount Date", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Discount Taken Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Discount Taken Total", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Document Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher GST Discount Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Net Check Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Net Paid Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Outstanding Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Paid Total", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Document Date", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Document Number", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher PPS Amount Deducted", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Total Document Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Transaction Description", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Voucher Number", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Write Off Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Voucher Write Off Total", false)
				};
			}
		}

		/// <summary>
		/// Fields of one GL distribution line, resolved by
		/// GetCheckAuditDistributionDetailFieldValue. The five Account fields each look up the
		/// distribution's account separately.
		/// </summary>
		public static List<Tuple<string, string, bool>> CheckAuditGlDistFieldNames
		{
			get
			{
				return new List<Tuple<string, string, bool>>
				{
					new Tuple<string, string, bool>("GL Distribution", "Account Alias", false),
					new Tuple<string, string, bool>("GL Distribution", "Account Description", false),
					new Tuple<string, string, bool>("GL Distribution", "Account Number", false),
					new Tuple<string, string, bool>("GL Distribution", "Account User Defined 1", false),
					new Tuple<string, string, bool>("GL Distribution", "Account User Defined 2", false),
					new Tuple<string, string, bool>("GL Distribution", "Credit Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Debit Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Distribution Reference", false),
					new Tuple<string, string, bool>("GL Distribution", "Intercompany ID", false),
					new Tuple<string, string, bool>("GL Distribution", "Originating Credit Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Originating Debit Amount", false),
					new Tuple<string, string, bool>("GL Distribution", "Multi-Currency Debit Minus Credit Amount", false)
				};
			}
		}

		/// <summary>
		/// Per-apply-record fields of a voucher paid by the check. Only Net Check Amount is forced
		/// (Item3 true), so it is logged for every selected apply record even when no stub defines
		/// it.
		/// </summary>
		public static List<Tuple<string, string, bool>> CheckAuditApplyDetailVoucherFieldNames
		{
			get
			{
				return new List<Tuple<string, string, bool>>
				{
					new Tuple<string, string, bool>("Voucher", "Amount Paid", false),
					new Tuple<string, string, bool>("Voucher", "Credit Amount", false),
					new Tuple<string, string, bool>("Voucher", "Credit Document Amount", false),
					new Tuple<string, string, bool>("Voucher", "Discount Date", false),
					new Tuple<string, string, bool>("Voucher", "Discount Taken Amount", false),
					new Tuple<string, string, bool>("Voucher", "Discount Taken Total", false),
					new Tuple<string, string, bool>("Voucher", "Document Amount", false),
					new Tuple<string, string, bool>("Voucher", "Document Date", false),
					new Tuple<string, string, bool>("Voucher", "Document Number", false),
					new Tuple<string, string, bool>("Voucher", "Due Date", false),
					new Tuple<string, string, bool>("Voucher", "Enhanced Net Check Amount", false),
					new Tuple<string, string, bool>("Voucher", "GST Discount Amount", false),
					new Tuple<string, string, bool>("Voucher", "Net Check Amount", true),
					new Tuple<string, string, bool>("Voucher", "Net Paid Amount", false),
					new Tuple<string, string, bool>("Voucher", "New Amount Paid (Tech Knowledge 18381)", false),
					new Tuple<string, string, bool>("Voucher", "New Document Amount (Tech Knowledge 18381)", false),
					new Tuple<string, string, bool>("Voucher", "Outstanding Amount", false),
					new Tuple<string, string, bool>("Voucher", "Paid Total", false),
					new Tuple<string, string, bool>("Voucher", "PPS Amount Deducted", false),
					new Tuple<string, string, bool>("Voucher", "Purchases Amount", false),
					new Tuple<string, string, bool>("Voucher", "Total Document Amount", false),
					new Tuple<string, string, bool>("Voucher", "Trade Discount Amount", false),
					new Tuple<string, string, bool>("Voucher", "Transaction Description", false),
					new Tuple<string, string, bool>("Voucher", "Transaction Long Description", false),
					new Tuple<string, string, bool>("Voucher", "Voucher Number", false),
					new Tuple<string, string, bool>("Voucher", "Write Off Amount", false),
					new Tuple<string, string, bool>("Voucher", "Write Off Total", false)
				};
			}

		}

		/// <summary>
		/// Server Name
		/// </summary>
		string ServerName { get; set; }

		/// <summary>
		/// Company Database Name
		/// </summary>
		string DatabaseName { get; set; }

		/// <summary>
		/// System Database Name 
		/// </summary>
		public string SystemDatabaseName
		{
			get;
			set;
		}

		/// <summary>
		/// SQL login parsed from the connection string and handed to the print engine. It is
		/// separate from ApplicationUserId, which is written into the log, and from
		/// UserId1/UserId2, which are approvers.
		/// </summary>
		string UserId { get; set; }

		/// <summary>
		/// Password parsed from the connection string, kept only so it can be passed to the print
		/// engine's SetCredentials.
		/// </summary>
		string Password { get; set; }

		#endregion

		#region Public Properties
		/// <summary>
		/// Queue type for the log
		/// </summary>
		public QueueType QueueType { get; private set; }

		/// <summary>
		/// Batch to write audit log for
		/// </summary>
		public Batch LoadedBatch { get; private set; }

		/// <summary>
		/// Loaded payments/checks to audit
		/// </summary>
		public List<PmDocument> LoadedPayments { get; private set; }

		/// <summary>
		/// User id to associate with audit log
		/// </summary>
		public string ApplicationUserId { get; set; }


		#endregion

		#region Check Stub

		/// <summary>
		/// The check stub file name
		/// </summary>
		public string CheckStubName { get; set; }

		/// <summary>
		/// Set by LoadDefaultStubFilesFormCheckbook from the cached stub's version, or to 1 when
		/// the attachment list supplied the id. It stays 0 when neither lookup matched.
		/// </summary>
		public short CheckStubVersion { get; set; }

		/// <summary>
		/// Written to attachment slot 1 of the batch record. PrintLogToPdf later passes that slot
		/// to PrintCopyToPDF as the first stub.
		/// </summary>
		public string CheckStubAttachmentId { get; set; }

		/// <summary>
		/// The overflow stub's attachment id goes to slot 2, which PrintLogToPdf passes as the
		/// second stub of every printed copy.
		/// </summary>
		public string OverflowStubName { get; set; }

		public short OverflowStubVersion { get; set; }

		public string OverflowStubAttachmentId { get; set; }

		/// <summary>
		/// Refund stub values go to the batch record's refund stub columns, and the attachment id
		/// goes to slot 5.
		/// </summary>
		public string RefundStubName { get; set; }

		public short RefundStubVersion { get; set; }

		public string RefundStubAttachmentId { get; set; }

		/// <summary>
		/// Refund overflow stub values go to the refund overflow columns, and the attachment id
		/// goes to slot 6.
		/// </summary>
		public string RefundOverflowStubName { get; set; }

		public short RefundOverflowStubVersion { get; set; }

		public string RefundOverflowStubAttachmentId { get; set; }

		/// <summary>
		/// Copy stub values go to the copy stub columns, and the attachment id goes to slot 3.
		/// </summary>
		public string CopyStubName { get; set; }

		public short CopyStubVersion { get; set; }

		public string CopyStubAttachmentId { get; set; }

		/// <summary>
		/// Copy overflow stub values go to the copy overflow columns, and the attachment id goes to
		/// slot 4.
		/// </summary>
		public string CopyOverflowStubName { get; set; }

		public short CopyOverflowStubVersion { get; set; }

		public string CopyOverflowStubAttachmentId { get; set; }

		#endregion

		public bool PrintLine1 { get; set; }

		public bool PrintLine2 { get; set; }

		/// <summary>
		/// Logged as "Signature File 1" only when it is not null and a loaded stub defines that
		/// field. An empty string is still logged.
		/// </summary>
		public string SignatureFileName1 { get; set; }

		public string SignatureFileName2 { get; set; }

		/// <summary>
		/// Fallback first approver, used only when LoadBatch found no batch approval record. If
		/// both are missing, the batch record gets an empty approver.
		/// </summary>
		public string UserId1 { get; set; }

		public string UserId2 { get; set; }

		/// <summary>
		/// Copied into MeRefundCheck on every payment header row of the log.
		/// </summary>
		public bool IsRefundBatch { get; set; }

		#region Audit Log

		/// <summary>
		/// Main log record
		/// </summary>
		MeCheckAudit CheckAudit { get; set; }

		/// <summary>
		/// Payment header log records
		/// </summary>
		List<MeCheckAuditHdr> CheckAuditHeaders { get; set; }

		/// <summary>
		/// Currency information log records
		/// </summary>
		List<MeCheckAuditCurrencyDetail> CheckAuditCurrencyDetails { get; set; }

		/// <summary>
		/// Batch field log records
		/// </summary>
		List<MeCheckAuditGenInfo> BatchGeneralInfoFields { get; set; }

		/// <summary>
		/// Payment field log records
		/// </summary>
		List<MeCheckAuditDetail> CheckAuditDetails { get; set; }

		#endregion

		#region Batch Approval Information

		/// <summary>
		/// Approval record that LoadBatch matched on the batch number and the batchSource argument.
		/// It is null when none exists, and then UserId1/UserId2 supply the approvers.
		/// </summary>
		internal MeBatchApprovalWf BatchApproval { get; set; }

		#endregion

		#region Company Info

		/// <summary>
		/// Global system configuration settings
		/// </summary>
		public Me.Micr.System.MeGlobalSetup GlobalSetup { get; private set; }

		/// <summary>
		/// DEX_ configuration object
		/// </summary>
		public Configuration CompanyConfiguration { get; private set; }

		#endregion

		/// <summary>
		/// When true, LoadAuditDetail never loads voucher distributions, so the log has no GL
		/// Distribution rows at all.
		/// </summary>
		public bool DisableGlDistributionPrinting { get; set; }

		#region C++ Print Engine

		/// <summary>
		/// Created lazily by InitializePrintEngine, LoadAuditDetail or PrintLogToPdf and reused for
		/// the life of this object. Its credentials are set again before each use.
		/// </summary>
		ElravioMain PrintEngine;

		#endregion

		#region Constructors
		/// <summary>
		/// Initialize a new instance of the viewing log
		/// </summary>
		/// <param name="connectionString"></param>
		/// <param name="queueType"></param>
		/// <param name="exceptionMessage"></param>
		public MicrAuditLog(string connectionString, QueueType queueType, out string exceptionMessage)
		{
			// Set first so callers see an empty string on success. On failure the object is still
			// returned half built, and CompanyConfiguration, SystemDatabaseName or GlobalSetup may
			// be null.
			exceptionMessage = string.Empty;

			// Initialize the log
			try
			{
				// Initialize connection string
				_connectionString = connectionString;
				// The pieces are kept separately because the print engine takes a server,
				// database, login and password rather than a connection string.
				SqlConnectionStringBuilder csDecoder = new SqlConnectionStringBuilder(connectionString);
				ServerName = csDecoder.DataSource;
				DatabaseName = csDecoder.InitialCatalog;
				UserId = csDecoder.UserID;
				Password = csDecoder.Password;
				QueueType = queueType;

				// Get company configuration
				using (var connection = ConnectionFactory.GetConnection(_connectionString))
				{
					CompanyConfiguration = Configuration.Get(connection);
					// Must be assigned before the next line, because GetSystemConnection switches
					// its connection to this database.
					SystemDatabaseName = CompanyConfiguration.SystemDatabaseName;
					// Global setup is read from the system database and keyed by the company's
					// database name.
					GlobalSetup = Me.Micr.System.MeGlobalSetup.Get(GetSystemConnection(), CompanyConfiguration.DatabaseName);
				}
			}
			catch (Exception ex)
			{
				// Only the message chain is returned here. The other methods also append the stack
				// trace.
				exceptionMessage = ex.GetMessageRecursively();
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Open a connection to the system database
		/// </summary>
		/// <returns></returns>
		private SqlConnection GetSystemConnection()
		{
			// Opens a company connection and then switches it to the system database.
			// ChangeDatabase requires an open connection, and the caller owns the connection that
			// is returned.
			SqlConnection connection = ConnectionFactory.GetConnection(_connectionString);
			connection.Open();

			// SystemDatabaseName must already be set, which the constructor does from the company
			// configuration.
			connection.ChangeDatabase(SystemDatabaseName);

			return connection;
		}


		#endregion

		#region Public Methods

		/// <summary>
		/// Load the batch and payments to have an audit log written for the batch
		/// </summary>
		/// <param name="batchSource">Batch Source</param>
		/// <param name="batchNumber">Batch id to print</param>
		/// <param name="documentState">Indicates if the Batch Number represents a Batch or a Posted Batch Number</param>
		/// <param name="documentType"></param>
		/// <param name="voucherNumber"></param>
		/// <param name="exceptionMessage">Exception message if one was thrown</param>
		public void LoadBatch(string batchSource, string batchNumber, DocumentState documentState, int documentType, string voucherNumber, out string exceptionMessage)
		{
			exceptionMessage = string.Empty;

			try
			{
				using (var connection = ConnectionFactory.GetConnection(_connectionString))
				{
					connection.Open();

					// For re-prints of checks only load the ones that are being reprinted. The batch may not be created yet
					if (!voucherNumber.IsNullOrWhiteSpace())
					{
						// Reprint path: only the named payment is loaded, using the batch number
						// and the batch source "XPM_Cchecks". The documentState argument plays no
						// part on this path.
						LoadedPayments = new List<PmDocument>()
						{
							PmDocument.Get(connection, (DocumentType)documentType, voucherNumber, batchNumber, false, true, true, "XPM_Cchecks")
						};

						PmDocument firstPayment = LoadedPayments.FirstOrDefault();
						// The list holds the single result of PmDocument.Get, so this catches a
						// voucher number that matched nothing.
						if (firstPayment == null)
							throw new ArgumentException("Voucher " + voucherNumber + " not found");

						// A payment still in a batch has a real batch to load. A posted payment
						// gets a batch built from its own fields, because the batch named by the
						// caller may not exist.
						if (firstPayment.DocumentState == DocumentState.Batch)
						{
							LoadedBatch = Batch.Get(connection, batchSource, batchNumber);
						}
						else
						{
							// Apply information is loaded here so that LoadAuditDetail can walk
							// PaymentAppliedTo for the posted payment.
							firstPayment.LoadApplyInformation(connection);
							// Only the fields that later steps read are filled. BatchSource comes
							// from the payment, and Time from SQLHelpers.GetGpNowTime.
							LoadedBatch = new Batch()
							{
								BatchNumber = batchNumber,
								BatchSource = firstPayment.BatchSource,
								CheckbookId = firstPayment.CheckbookId,
								BatchDate = firstPayment.DocumentDate,
								CurrencyId = firstPayment.CurrencyId,
								Time = SQLHelpers.GetGpNowTime()
							};

							// These calls fill the currency, checkbook and multi-currency details
							// that a built batch lacks. LoadedBatch.Checkbook is read later for
							// the bank and company address fields.
							LoadedBatch.LoadCurrencySetup(connection);
							LoadedBatch.LoadCheckbook(connection);
							LoadedBatch.LoadMultiCurrencySetp(connection);
						}
					}
					else
					{
						LoadedBatch = Batch.Get(connection, batchSource, batchNumber);
					}

					// Either path can leave LoadedBatch null, and nothing after this point works
					// without a batch.
					if (LoadedBatch == null)
						throw new ArgumentException("Batch " + batchNumber + " not found");

					// The approval lookup matches the batchSource argument, not
					// LoadedBatch.BatchSource, which on the posted path came from the payment.
					using (var companyModel = new CompanyModel(connection))
					{
						// Get batch approval info
						BatchApproval = companyModel.BatchApprovals
							.Where(ba => ba.BatchNumber == batchNumber && ba.BatchSource == batchSource)
							.FirstOrDefault();

						// Without a voucher number, every payment of the batch in the requested
						// document state is loaded.
						if (voucherNumber.IsNullOrWhiteSpace())
						{
							// Load all payments
							LoadedPayments = PmDocument.GetByBatch(connection, LoadedBatch, documentState, false, true, true);
						}

						connection.Close();
					}
				}
			}
			catch (Exception ex)
			{
				// The stack trace is appended so a caller that logs only the message still sees
				// where the load failed.
				exceptionMessage = ex.GetMessageRecursively() + Environment.NewLine + ex.StackTrace;
			}
		}

		/// <summary>
		/// Resolves a stub file name to an attachment id and version. It first tries the newest
		/// cached copy (highest version, then the latest modified-date string), then the system
		/// attachment list filtered by type. Returns true when an id was found.
		/// </summary>
		public bool GetStubIdAndVersion(string stubFileName, AttachmentType typeId, out string attachmentId, out short version)
		{
			using (var connection = ConnectionFactory.GetConnection(_connectionString))
			{
				using (var companyModel = new CompanyModel(connection))
				{
					// Try to find the most recently uploaded stub with this name in cache
					var record = companyModel.MeStubFileCache
						.Where(fc => fc.MeCheckStbFile == stubFileName)
						.OrderByDescending(fc => fc.MeCheckStbVersion)
						.ThenByDescending(fc => fc.MeDateModifiedString)
						.Take(1)
						.FirstOrDefault();

					// A cached record with a blank attachment id counts as not found and falls
					// through to the attachment list, whose version is then reported.
					attachmentId = record?.AttachmentId;
					version = record?.MeCheckStbVersion ?? 0;

					if (!attachmentId.IsNullOrWhiteSpace())
						return true;

					// The fallback reads the system database through GetSystemConnection, so
					// SystemDatabaseName must be set.
					using (var systemModel = new Me.Micr.System.SystemModel(GetSystemConnection()))
					{
						// Fallback to most recently uploaded stub with that name in attachment list
						var attachment = systemModel.MeAttachments
							.Where(a => a.MeCheckStbFile == stubFileName
								&& a.TypeId == typeId)
							.FirstOrDefault();

						attachmentId = attachment?.AttachmentId;
						// Version becomes 1 whether or not an attachment matched. The return value
						// tells the caller whether to use the id.
						version = 1;
					}
				}
			}

			// Any non-null id counts as found, including an empty string from the attachment list.
			return attachmentId != null;
		}

		public void LoadDefaultStubFilesFormCheckbook(string checkBookSeries, out string exceptionMessage)
		{
			// Needs LoadedBatch from LoadBatch, since the setup row is matched on its checkbook id
			// and the given series. Without it, the null reference comes back as the message.
			exceptionMessage = string.Empty;
			try
			{
				using (var connection = ConnectionFactory.GetConnection(_connectionString))
				{
					using (var companyModel = new CompanyModel(connection))
					{
						var headerRecord = companyModel.MeCheckStubSetups
							 .Where(css => css.CheckbookId == LoadedBatch.CheckbookId
								 && css.MeCheckbookSeries == checkBookSeries)
							 .FirstOrDefault();

						// A checkbook with no stub setup row for this series is reported as an
						// error through exceptionMessage.
						if (headerRecord == null)
							throw new ArgumentException("Checkbook " + LoadedBatch.CheckbookId + " is not configured with check stubs");

						// These out variables are reused for each stub kind. A kind's id and
						// version are copied only when its lookup succeeds, so after a failed
						// lookup that kind keeps whatever values it held before.
						string attachmentId = string.Empty;
						short version = 0;

						if (!headerRecord.MeCheckStbFile.IsNullOrWhiteSpace())
						{
							// The name is recorded even when the lookup fails, so the log can
							// carry a stub name with version 0 and no attachment id.
							CheckStubName = headerRecord.MeCheckStbFile;
							if (GetStubIdAndVersion(headerRecord.MeCheckStbFile, AttachmentType.Payables, out attachmentId, out version))
							{
								CheckStubAttachmentId = attachmentId;
								CheckStubVersion = version;
							}
						}

						if (!headerRecord.MeOverflowStbFile.IsNullOrWhiteSpace())
						{
							OverflowStubName = headerRecord.MeOverflowStbFile;
							if (GetStubIdAndVersion(headerRecord.MeOverflowStbFile, AttachmentType.Payables, out attachmentId, out version))
							{
								OverflowStubAttachmentId = attachmentId;
								OverflowStubVersion = version;
							}
						}

						if (!headerRecord.MeCheckCopyStb.IsNullOrWhiteSpace())
						{
							CopyStubName = headerRecord.MeCheckCopyStb;
							if (GetStubIdAndVersion(headerRecord.MeCheckCopyStb, AttachmentType.Payables, out attachmentId, out version))
							{
								CopyStubAttachmentId = attachmentId;
								CopyStubVersion = version;
							}
						}

						if (!headerRecord.MeOverflowCopyStb.IsNullOrWhiteSpace())
						{
							CopyOverflowStubName = headerRecord.MeOverflowCopyStb;
							if (GetStubIdAndVersion(headerRecord.MeOverflowCopyStb, AttachmentType.Payables, out attachmentId, out version))
							{
								CopyOverflowStubAttachmentId = attachmentId;
								CopyOverflowStubVersion = version;
							}
						}

						// Refund stubs are looked up with AttachmentType.Payables, the same type
						// used for the check and copy stubs.
						if (!headerRecord.MeRefundChecksStbFile.IsNullOrWhiteSpace())
						{
							RefundStubName = headerRecord.MeRefundChecksStbFile;
							if (GetStubIdAndVersion(headerRecord.MeRefundChecksStbFile, AttachmentType.Payables, out attachmentId, out version))
							{
								RefundStubAttachmentId = attachmentId;
								RefundStubVersion = version;
							}
						}

						if (!headerRecord.MeRefundChecksOverflowStbFile.IsNullOrWhiteSpace())
						{
							RefundOverflowStubName = headerRecord.MeRefundChecksOverflowStbFile;
							if (GetStubIdAndVersion(headerRecord.MeRefundChecksOverflowStbFile, AttachmentType.Payables, out attachmentId, out version))
							{
								RefundOverflowStubAttachmentId = attachmentId;
								RefundOverflowStubVersion = version;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				exceptionMessage = ex.GetMessageRecursively() + Environment.NewLine + ex.StackTrace;
			}
		}

		/// <summary>
		/// Commit the loaded audit log to the database
		/// </summary>
		/// <returns></returns>
		public void Commit(out string exceptionMessage)
		{
			// Needs LoadAuditDetail to have filled CheckAudit and the four lists. Otherwise the
			// null reference is caught and returned as the message.
			exceptionMessage = string.Empty;

			try
			{
				// Stick to a consolidated LINQ to SQL connection everywhere
				using (var connection = ConnectionFactory.GetConnection(_connectionString))
				{
					// Commit the log
					CheckAudit.MergeItem(connection);
					// The batch record is written first, then the header, general info, detail and
					// currency rows, all over one connection. This method opens no transaction, so
					// a failure partway through leaves the earlier writes in place.
					CheckAuditHeaders.MergeItems(connection);
					BatchGeneralInfoFields.MergeItems(connection);
					CheckAuditDetails.MergeItems(connection);
					CheckAuditCurrencyDetails.MergeItems(connection);
				}
			}
			catch (Exception ex)
			{
				exceptionMessage = ex.GetMessageRecursively() + Environment.NewLine + ex.StackTrace;
			}
		}

		/// <summary>
		/// Load information from the database required to write audit logs next queue - Sets all members with information for sending to audit log
		/// </summary>
		/// <param name="exceptionMessage"></param>
		public void LoadAuditDetail(out string exceptionMessage)
		{
			// Turns the loaded batch and payments into in-memory log records without writing
			// anything. It needs LoadBatch first and, for stub attachment ids,
			// LoadDefaultStubFilesFormCheckbook; Commit stores the result.
			exceptionMessage = string.Empty;
			#region Load data for the audit log log

			try
			{
				using (SqlConnection connection = ConnectionFactory.GetConnection(_connectionString))
				{
					// LoadedPayments is read throughout as well, so a successful LoadBatch is
					// required.
					if (LoadedBatch == null)
						throw new ArgumentException("Batch not loaded for auditing");

					// Only PmBatch gets past this check, so every UserId written below is
					// "PMBATCH". The resolved userId still fills CreatedUserId.
					if (this.QueueType != QueueType.PmBatch)
						throw new NotImplementedException(string.Format("Queue Type {0} is not supported", QueueType));

					// ApplicationUserId wins when it is set. Otherwise the SQL login from the
					// connection string is used.
					string userId = ApplicationUserId ?? new SqlConnectionStringBuilder(_connectionString).UserID;

					// Count and total cover all loaded payments: three payments of 100, 250 and 50
					// give CheckCount 3 and CheckAmount 400. Approvers come from the batch
					// approval record, then UserId1/UserId2, then empty text.
					this.CheckAudit = new MeCheckAudit
					{
						QueueId = this.QueueType,
						CheckbookId = this.LoadedBatch.CheckbookId,
						BatchNumber = LoadedBatch.BatchNumber,
						UserId = QueueType == QueueType.PmBatch ? "PMBATCH" : userId,
						PaymentNumber = string.Empty,
						DocumentNumber = string.Empty,
						MeOrigBatchNumber = string.Empty,
						MeBatchCheckbookId = string.Empty,
						CheckCount = (short)LoadedPayments.Count,
						CheckAmount = LoadedPayments.Sum(p => p.CheckTotal),
						CreatedDate = DateTime.Today,
						CreatedUserId = userId,
						MePath = string.Empty,
						MeCheckStbFile = this.CheckStubName ?? string.Empty,
						MeCheckStbVersion = this.CheckStubVersion,
						MeOverflowStbFile = this.OverflowStubName ?? string.Empty,
						MeOverflowStbVersion = this.OverflowStubVersion,
						MeRefundChecksStbFile = this.RefundStubName ?? string.Empty,
						MeRefundChecksStbVersion = this.RefundStubVersion,
						MeRefundChecksOverflowStbFile = this.RefundOverflowStubName ?? string.Empty,
						MeRefundChecksOverflowStbVersion = this.RefundOverflowStubVersion,
						MeCopyStbFile = this.CopyStubName ?? string.Empty,
						MeCopyStbVersion = this.CopyStubVersion,
						MeCopyOverflowStbFile = this.CopyOverflowStubName ?? string.Empty,
						MeCopyOverflowStbVersion = this.CopyOverflowStubVersion,
						BatchDate = HelperClasses.SqlEmptyDateTime,
						Time = LoadedBatch.Time,
						MeUserId1 = this.BatchApproval?.MeUserId1 ?? this.UserId1 ?? string.Empty,
						MeUserId2 = this.BatchApproval?.MeUserId2 ?? this.UserId2 ?? string.Empty,
						MeSeqNumber = 0,
						CurrencyId = LoadedBatch.CurrencyId,
						CurrencyIndex = LoadedBatch.CurrencyIndex
					};
					// Attachment slots are fixed: 1 check, 2 overflow, 3 copy, 4 copy overflow, 5
					// refund, 6 refund overflow. PrintLogToPdf reads slots 1 and 2 back from this
					// record.
					this.CheckAudit.MeAttachmentIds(1, this.CheckStubAttachmentId ?? string.Empty);
					this.CheckAudit.MeAttachmentIds(2, this.OverflowStubAttachmentId ?? string.Empty);
					this.CheckAudit.MeAttachmentIds(3, this.CopyStubAttachmentId ?? string.Empty);
					this.CheckAudit.MeAttachmentIds(4, this.CopyOverflowStubAttachmentId ?? string.Empty);
					this.CheckAudit.MeAttachmentIds(5, this.RefundStubAttachmentId ?? string.Empty);
					this.CheckAudit.MeAttachmentIds(6, this.RefundOverflowStubAttachmentId ?? string.Empty);

					// The lists are replaced rather than appended to, so calling this again starts
					// a fresh log.
					this.CheckAuditHeaders = new List<MeCheckAuditHdr>();
					this.CheckAuditCurrencyDetails = new List<MeCheckAuditCurrencyDetail>();

					// General info rows share one running sequence that starts at 1. Each payment
					// resets the counter for its own rows below.
					int sequenceNumber = 1;

					// Get a list of the batch fields for the currently loaded batch
					this.BatchGeneralInfoFields = new List<MeCheckAuditGenInfo>();

					// Initialize print engine if necessary
					if (PrintEngine == null)
						PrintEngine = new ZalvarioPE.ElravioMain();

					// Set System connection information
					PrintEngine.SetCredentials(
						SystemDatabaseName,
						this.DatabaseName,
						this.ServerName,
						this.UserId,
						this.Password
					);

					// Load attachment field definitions
					var cache = new StubCache(PrintEngine, QueueType);
					// The stub cache collects the field definitions of each stub that has an
					// attachment id. A row is written only when its category and field appear
					// there, or when its tuple forces it.
					if (!this.CheckStubAttachmentId.IsNullOrWhiteSpace())
						cache.AddStubFields(this.CheckStubAttachmentId);
					if (!this.OverflowStubAttachmentId.IsNullOrWhiteSpace())
						cache.AddStubFields(this.OverflowStubAttachmentId);
					if (!this.CopyStubAttachmentId.IsNullOrWhiteSpace())
						cache.AddStubFields(this.CopyStubAttachmentId);
					if (!this.CopyOverflowStubAttachmentId.IsNullOrWhiteSpace())
						cache.AddStubFields(this.CopyOverflowStubAttachmentId);
					if (!this.RefundStubAttachmentId.IsNullOrWhiteSpace())
						cache.AddStubFields(this.RefundStubAttachmentId);
					if (!this.RefundOverflowStubAttachmentId.IsNullOrWhiteSpace())
						cache.AddStubFields(this.RefundOverflowStubAttachmentId);

					// Get General Info Fields
					MicrAuditLog.CheckAuditGenInfoFieldNames.ForEach(f =>
					{
						// For "Company Address|CityStateZip" the category is "Company Address".
						// That text is both the stub lookup and the stored MeFieldName, while the
						// whole string selects the value.
						string category = f.Split('|')[0];
						if (cache.HasField("General Information", category))
						{
							string val;
							// Blank values are skipped without using a sequence number. A
							// checkbook with no bank name logs no Bank Name row.
							if (GetGeneralInfoFieldValue(f, out val))
							{
								this.BatchGeneralInfoFields.Add(new MeCheckAuditGenInfo
								{
									BatchNumber = LoadedBatch.BatchNumber,
									CategoryName = "General Information",
									CheckbookId = LoadedBatch.CheckbookId,
									Date = DateTime.Today,
									MeFieldName = category,
									MeSeqNumber = 0,
									QueueId = QueueType,
									SequenceNumber = sequenceNumber++,
									UserId = QueueType == QueueType.PmBatch ? "PMBATCH" : userId,
									FieldValue = val
								});
							}
						}
					});

					// Write data for each check data to log
					int checkId = 0;
					// Detail rows of all payments go into one list. PrintLogToPdf groups them by
					// CheckId.
					CheckAuditDetails = new List<MeCheckAuditDetail>();
					// Payments get CheckId 1, 2, 3 and so on in load order. A payment's header,
					// currency and detail rows share its CheckId.
					foreach (PmDocument payment in LoadedPayments)
					{
						// Each payment's detail rows are numbered from 1 again, so SequenceNumber
						// is unique only within a CheckId.
						sequenceNumber = 1;

						// Get the check payment information
						CheckAuditHeaders.Add(new MeCheckAuditHdr
						{
							BatchNumber = LoadedBatch.BatchNumber,
							CheckAmount = payment.CheckTotal,
							CheckbookId = LoadedBatch.CheckbookId,
							CheckId = ++checkId,
							CheckNumber = payment.DocumentNumber,
							CurrencyId = payment.CurrencyId,
							CurrencyIndex = LoadedBatch.CurrencyIndex,
							DocumentDate = payment.DocumentDate,
							DocumentNumber = payment.DocumentNumber,
							MeRefundCheck = this.IsRefundBatch,
							MeSeqNumber = 0,
							MeVoided = (short)(payment.Voided ? 1 : 0),
							PaymentNumber = payment.VoucherNumber,
							QueueId = QueueType,
							UserId = QueueType == QueueType.PmBatch ? "PMBATCH" : userId,
							VendorId = payment.VendorId
						});


						// Currency info
						string currencyId = payment.CurrencyId;
						// A payment without a currency id uses the functional currency. If there
						// is no multi-currency setup, the blank id is passed on unchanged.
						if (currencyId.IsNullOrWhiteSpace())
						{
							var multicurrencySetup = MultiCurrencySetup.Get(connection);
							currencyId = multicurrencySetup?.FunctionalCurrency ?? currencyId;
						}

						// The currency setup supplies the formatting rows below. It is read once
						// for every payment, even when several payments share a currency.
						var currency = CurrencySetup.Get(connection, currencyId);

						// The placement flags store the negation of Before and Inside: true means
						// the symbol is not before, or the negative sign is not inside.
						// SequenceNumber simply repeats the CheckId.
						this.CheckAuditCurrencyDetails.Add(new MeCheckAuditCurrencyDetail
						{
							BatchNumber = LoadedBatch.BatchNumber,
							CheckbookId = LoadedBatch.CheckbookId,
							CheckId = checkId,
							CurrencySymbol = currency.CurrencySymbol,
							DecimalPlacesCurrency = currency.DecimalPlacesCurrency,
							DocumentNumber = payment.DocumentNumber,
							IncludeSpace = currency.IncludeSpace,
							MeCurrencySymbolPlacement = (currency.CurrencySymbolPlacement != CurrencySymbolPlacement.Before),
							MeDecimalSymbol = currency.DecimalSymbol.GetDecimalSymbolValue(),
							MeNegativeSymbol = currency.NegativeSymbol.GetNegativeSymbolValue(),
							MeNegativeSymbolAmountPlacement = (currency.NegativeSymbolAmountPlacement != NegativeSymbolAmountPlacement.Inside),
							MeNegativeSymbolPlacement = (currency.NegativeSymbolPlacement != NegativeSymbolPlacement.Before),
							MeSeqNumber = 0,
							MeThousandSymbol = currency.ThousandsSymbol.GetThousandsSymbolValue(),
							QueueId = QueueType,
							UserId = QueueType == QueueType.PmBatch ? "PMBATCH" : userId,
							SequenceNumber = checkId
						});

						// Get each of the check audit fields
						MicrAuditLog.CheckAuditDocumentDetailFieldNames.ForEach(f =>
						{
							// Item3 forces a row even when no stub defines the field. Vendor ID,
							// Document Date, Check Number, Payment Number and the check totals are
							// always logged.
							string category = f.Item2.Split('|')[0];
							if (cache.HasField(f.Item1, category) || f.Item3)
							{
								// Entries of the Voucher category in this list are never written
								// here. Voucher values come from the apply and voucher lists
								// further down.
								if (f.Item1 != "Voucher")
								{
									string val;
									DateTime date;
									if (this.GetCheckAuditDocumentDetailFieldValue(f.Item2, payment, out val, out date))
									{
										this.CheckAuditDetails.Add(new MeCheckAuditDetail
										{
											BatchNumber = LoadedBatch.BatchNumber,
											CategoryName = f.Item1,
											CheckbookId = LoadedBatch.CheckbookId,
											Date = date,
											DocumentNumber = payment.DocumentNumber,
											MeFieldName = category,
											MeSeqNumber = 0,
											QueueId = QueueType,
											UserId = QueueType == QueueType.PmBatch ? "PMBATCH" : userId,
											FieldValue = val ?? string.Empty,
											CheckId = checkId,
											SequenceNumber = sequenceNumber++
										});
									}
								}
							}
						});

						// Get voucher information
						var vouchersUsed = new HashSet<string>();
						// Only apply records flagged SelectedToPrint are logged. Other applied
						// documents leave no trace in the log.
						foreach (var applyRecord in payment.PaymentAppliedTo)
						{
							if (applyRecord.SelectedToPrint)
							{
								// Write out Apply data
								PmDocument voucher = PmDocument.Get(connection, applyRecord.DocumentType, applyRecord.VoucherNumber);
								// The voucher is read fresh with its multi-currency info, because
								// GetVoucherFieldValue switches to originating amounts for
								// multi-currency documents.
								PmDocument.GetMultiCurrencyInfo(connection, voucher);

								// Apply fields are written for every selected apply record, even
								// when the same voucher appears twice. blank is false here, so all
								// values are real.
								MicrAuditLog.CheckAuditApplyDetailVoucherFieldNames.ForEach(f =>
								{
									string category = f.Item2.Split('|')[0];
									if (cache.HasField(f.Item1, category) || f.Item3)
									{
										string val;
										DateTime date;
										if (this.GetCheckAuditApplyDetailFieldValue(f.Item2, applyRecord, false, out val, out date))
										{
											this.CheckAuditDetails.Add(new MeCheckAuditDetail
											{
												BatchNumber = LoadedBatch.BatchNumber,
												CategoryName = f.Item1,
												CheckbookId = LoadedBatch.CheckbookId,
												Date = date,
												DocumentNumber = payment.DocumentNumber,
												MeFieldName = category,
												MeSeqNumber = 0,
												QueueId = QueueType,
												UserId = QueueType == QueueType.PmBatch ? "PMBATCH" : userId,
												FieldValue = val ?? string.Empty,
												CheckId = checkId,
												SequenceNumber = sequenceNumber++
											});
										}
									}
								});

								// The voucher fields and its GL lines are written once per voucher
								// within a payment. The set is created per payment, so another
								// payment of the same voucher logs them again.
								if (!vouchersUsed.Contains(applyRecord.VoucherNumber) && voucher != null)
								{
									vouchersUsed.Add(applyRecord.VoucherNumber);

									// Write out the General document information
									MicrAuditLog.CheckAuditVoucherFieldNames.ForEach(f =>
									{
										string category = f.Item2.Split('|')[0];
										if (cache.HasField(f.Item1, category) || f.Item3)
										{
											string val;
											DateTime date;
											if (this.GetVoucherFieldValue(f.Item2, voucher, out val, out date))
											{
												this.CheckAuditDetails.Add(new MeCheckAuditDetail
												{
													BatchNumber = LoadedBatch.BatchNumber,
													CategoryName = f.Item1,
													CheckbookId = LoadedBatch.CheckbookId,
													Date = date,
													DocumentNumber = payment.DocumentNumber,
													MeFieldName = category,
													MeSeqNumber = 0,
													QueueId = QueueType,
													UserId = QueueType == QueueType.PmBatch ? "PMBATCH" : userId,
													FieldValue = val ?? string.Empty,
													CheckId = checkId,
													SequenceNumber = sequenceNumber++
												});
											}
										}
									});

									if (!this.DisableGlDistributionPrinting)
									{
										// Distributions are loaded only here, so with GL printing
										// disabled no distribution query is made.
										voucher.LoadDistributions(connection);
										// blank becomes true after the first qualifying
										// distribution. The apply values beside the first GL line
										// are real, and those beside later lines become "BLANK" or
										// empty text.
										bool blank = false;

										foreach (var distribution in voucher.Distributions)
										{
											// Cash and Payables lines, lines of another vendor and
											// non-Ordinary control lines are left out. A voucher
											// with an expense, a payables and a cash line logs
											// only the expense line.
											if (distribution.DistributionType != DistributionType.Cash
												&& distribution.DistributionType != DistributionType.Payables
												&& distribution.VendorId == payment.VendorId
												&& distribution.ControlType == ControlType.Ordinary)
											{
												// Each qualifying distribution writes its GL fields
												// and then the GL-category apply fields, all under
												// the same CheckId with one continuing sequence.
												MicrAuditLog.CheckAuditGlDistFieldNames.ForEach(f =>
												{
													string category = f.Item2.Split('|')[0];

													if (cache.HasField(f.Item1, category) || f.Item3)
													{
														string val;
														if (GetCheckAuditDistributionDetailFieldValue(f.Item2, distribution, out val))
														{
															this.CheckAuditDetails.Add(new MeCheckAuditDetail
															{
																BatchNumber = LoadedBatch.BatchNumber,
																CategoryName = f.Item1,
																CheckbookId = LoadedBatch.CheckbookId,
																Date = DateTime.Today,
																DocumentNumber = payment.DocumentNumber,
																MeFieldName = f.Item2.Split('|')[0],
																MeSeqNumber = 0,
																QueueId = QueueType,
																UserId = QueueType == QueueType.PmBatch ? "PMBATCH" : userId,
																FieldValue = val ?? string.Empty,
																CheckId = checkId,
																SequenceNumber = sequenceNumber++
															});
														}
													}
												});

												// Write out Apply data
												MicrAuditLog.CheckAuditApplyDetailGlFieldNames.ForEach(f =>
												{
													string category = f.Item2.Split('|')[0];
													if (cache.HasField(f.Item1, category) || f.Item3)
													{
														string val;
														DateTime date;
														if (this.GetCheckAuditApplyDetailFieldValue(f.Item2, applyRecord, blank, out val, out date))
														{
															this.CheckAuditDetails.Add(new MeCheckAuditDetail
															{
																BatchNumber = LoadedBatch.BatchNumber,
																CategoryName = f.Item1,
																CheckbookId = LoadedBatch.CheckbookId,
																Date = date,
																DocumentNumber = payment.DocumentNumber,
																MeFieldName = category,
																MeSeqNumber = 0,
																QueueId = QueueType,
																UserId = QueueType == QueueType.PmBatch ? "PMBATCH" : userId,
																FieldValue = val ?? string.Empty,
																CheckId = checkId,
																SequenceNumber = sequenceNumber++
															});
														}
													}
												});
												// Set after the apply fields are written, so only
												// the first qualifying distribution of each voucher
												// carries real apply values.
												blank = true;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				exceptionMessage = ex.GetMessageRecursively() + Environment.NewLine + ex.StackTrace;
			}

			#endregion
		}

		/// <summary>
		/// Update the check number for a payment. Should correct misrecorded check numbers after the audit log may have been stored. Necessary to link the log back to the correct check number in GP
		/// </summary>
		/// <param name="connectionString"></param>
		/// <param name="batchNumber"></param>
		/// <param name="paymentNumber"></param>
		/// <param name="oldCheckNumber"></param>
		/// <param name="newCheckNumber"></param>
		public static void UpdatePaymentCheckNumber(string connectionString, string batchNumber, string paymentNumber, string oldCheckNumber, string newCheckNumber)
		{
			// Runs two separate updates with no shared transaction: first the detail row that
			// records the payment number, then that payment's header rows. Each moves
			// DocumentNumber from oldCheckNumber to newCheckNumber within batchNumber.
			using (SqlConnection connection = new SqlConnection(connectionString))
			{
				using (CompanyModel companyModel = new CompanyModel(connection))
				{
					// Table and column names come from the entity mappings, so the SQL follows the
					// model. Only the values go through parameters.
					string tableName = ObjectHelpers.GetClassTableName<MeCheckAuditDetail>();
					string tableNamePaymentNumColumn = ObjectHelpers.GetClassColumnName<MeCheckAuditDetail>("FieldValue");
					string tableNameDocumentNumberColumn = ObjectHelpers.GetClassColumnName<MeCheckAuditDetail>("DocumentNumber");
					string tableNameBatchNumberColumn = ObjectHelpers.GetClassColumnName<MeCheckAuditDetail>("BatchNumber");

					SqlParameter batchSqlParam = new SqlParameter("BatchNumber", batchNumber);
					SqlParameter paymentNumberSqlParam = new SqlParameter("PaymentNumber", paymentNumber);
					SqlParameter oldCheckNumberSqlParam = new SqlParameter("OldCheckNumber", oldCheckNumber);
					SqlParameter newCheckNumberSqlParam = new SqlParameter("NewCheckNumber", newCheckNumber);

					// Only the detail row whose MeFieldName is 'Payment Number' and whose
					// FieldValue equals the payment number changes. Other detail rows of the check
					// keep the old DocumentNumber.
					String sql = (""
					+ " UPDATE " + tableName + ""
					+ "  SET " + tableNameDocumentNumberColumn + " = @NewCheckNumber"
					+ "  WHERE [" + tableNameBatchNumberColumn + "] = @BatchNumber " 
					+ "	AND [" + tableNameDocumentNumberColumn + "] = @OldCheckNumber " 
					+ "	AND [" + tableNamePaymentNumColumn + "] = @PaymentNumber " 
					+ "	AND " + ObjectHelpers.GetClassColumnName<MeCheckAuditDetail>("MeFieldName") + " = 'Payment Number'");
					companyModel.Database.ExecuteSqlCommand(sql, new SqlParameter[] { batchSqlParam, paymentNumberSqlParam, oldCheckNumberSqlParam, newCheckNumberSqlParam });


					// The header update reuses the DocumentNumber and BatchNumber column names
					// taken from the detail mapping, so both entities must map those properties to
					// the same column names.
					string paymentNumberColumnNameMeCheckAuditHdr = ObjectHelpers.GetClassColumnName<MeCheckAuditHdr>("PaymentNumber");
					tableName = ObjectHelpers.GetClassTableName<MeCheckAuditHdr>();
					sql = (""
					+ " UPDATE " + tableName + ""
					+ "  SET " + tableNameDocumentNumberColumn + " = @NewCheckNumber"
					+ "  WHERE [" + tableNameBatchNumberColumn + "] = @BatchNumber "
					+ "	AND [" + tableNameDocumentNumberColumn + "] = @OldCheckNumber "
					+ "	AND [" + paymentNumberColumnNameMeCheckAuditHdr + "] = @PaymentNumber ");

					// Entity Framework keeps each SqlParameter in the command it was first given to, so
					// later commands take copies.
					companyModel.Database.ExecuteSqlCommand(sql, new SqlParameter[] { batchSqlParam, paymentNumberSqlParam, oldCheckNumberSqlParam, newCheckNumberSqlParam }.Select(p => ((ICloneable)p).Clone()).ToArray());

				}
			}
		}


		#region Document Fields
		/// <summary>
		/// Get the value for a check document field
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="pmDocument"></param>
		/// <param name="val"></param>
		/// <param name="date"></param>
		/// <returns></returns>
		private bool GetCheckAuditDocumentDetailFieldValue(string fieldName, PmDocument pmDocument, out string val, out DateTime date)
		{
			// Returns false to skip a row and throws for an unknown name. date stays today except
			// for date fields, where val is the "USINGDATEFIELD" marker; PrintLogToPdf replaces
			// that marker by sending the month, day and year.
			val = string.Empty;
			date = DateTime.Today;

			switch (fieldName)
			{
				case "Amount in Words with Word Wrapping":
					// NullIf turns stored empty text into null. The words are generated from
					// DocumentAmount with "Dollars" and "Cents" only when no text was stored.
					val = pmDocument.AmountinWordsandNumbers.NullIf(string.Empty) ?? pmDocument.DocumentAmount.ToAmountWords("Dollars", "Cents", false);
					return true;
				case "Check Total":
					// Check Total, EFT or Regular Check Total and Net Check Amount all log the
					// same CheckTotal value.
					val = pmDocument.CheckTotal.ToString();
					return true;
				case "Document Date":
					val = "USINGDATEFIELD";
					date = pmDocument.DocumentDate;
					return true;
				case "EFT or Regular Check Total":
					val = pmDocument.CheckTotal.ToString();
					return true;
				case "Line 1":
					// The flag itself is returned, so the row appears only with the value "1". The
					// "0" text is never logged.
					val = this.PrintLine1 ? "1" : "0";
					return (this.PrintLine1);
				case "Line 2":
					val = this.PrintLine2 ? "1" : "0";
					return this.PrintLine2;
				case "Payment Address|1":
					if (pmDocument.Address1.IsNullOrWhiteSpace()) { return false; }
					val = pmDocument.Address1;
					return true;
				case "Payment Address|2":
					if (pmDocument.Address2.IsNullOrWhiteSpace()) { return false; }
					val = pmDocument.Address2;
					return true;
				case "Payment Address|3":
					if (pmDocument.Address3.IsNullOrWhiteSpace()) { return false; }
					val = pmDocument.Address3;
					return true;
				case "Payment Address|CityStateZip":
					// Skipped only when city, state and zip are all blank. Otherwise blank parts
					// keep their separators, so a city X with no state or zip gives "X,  ".
					if (pmDocument.City.IsNullOrWhiteSpace() && pmDocument.State.IsNullOrWhiteSpace() && pmDocument.ZipCode.IsNullOrWhiteSpace()) { return false; }
					val = pmDocument.City + ", " + pmDocument.State + " " + pmDocument.ZipCode;
					return true;
				case "Payment Number":
					val = pmDocument.VoucherNumber;
					return true;
				case "Signature File 1":
					val = this.SignatureFileName1;
					// A null file name skips the row. An empty one is still logged.
					return (val != null);
				case "Signature File 2":
					val = this.SignatureFileName2;
					return (val != null);
				case "Transaction Description":
					val = pmDocument.TransactionDescription;
					return true;
				case "Vendor Check Name":
					val = pmDocument.VendorCheckName;
					return true;
				case "Vendor ID":
					val = pmDocument.VendorId;
					return true;
				case "Discount Taken Total":
					val = pmDocument.DiscountTakenAmount.ToString();
					return true;
				case "Outstanding Amount":
					val = pmDocument.OutstandingAmount.ToString();
					return true;
				// Cheque Number, Check Number and Document Number all log the payment's
				// DocumentNumber.
				case "Cheque Number":
				case "Check Number":
				case "Document Number":
					val = pmDocument.DocumentNumber;
					return true;
				case "Net Check Amount":
					val = pmDocument.CheckTotal.ToString();
					return true;
			}

			// Reached for any name without a case. LoadAuditDetail's catch turns this into its
			// exceptionMessage and abandons the rest of the log.
			throw new ArgumentOutOfRangeException("Field name '" + fieldName + "' is not part of the check audit document detail fields");
		}

		#endregion

		#region Distribution Fields
		/// <summary>
		/// Get the value of a check audit distribution field value for the specified distribution
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="pmDistribution"></param>
		/// <returns></returns>
		private bool GetCheckAuditDistributionDetailFieldValue(string fieldName, PmDistribution pmDistribution, out string val)
		{
			// One connection is opened for the call and used only by the account lookups. Each
			// Account field repeats the lookup, so a line logging all five fields makes five
			// lookups.
			val = string.Empty;
			using (SqlConnection connection = ConnectionFactory.GetConnection(this._connectionString))
			{
				switch (fieldName)
				{
					case "Account Alias":
						// A missing account gives an empty value, and the row is still logged.
						val = pmDistribution.GetDistributionAccount(connection)?.AccountAlias ?? string.Empty;
						return true;

					case "Account Description":
						val = pmDistribution.GetDistributionAccount(connection)?.AccountDescription ?? string.Empty;
						return true;

					case "Account Number":
						val = pmDistribution.GetDistributionAccount(connection)?.AccountNumberString ?? string.Empty;
						return true;

					case "Account User Defined 1":
						val = pmDistribution.GetDistributionAccount(connection)?.UserDefined1 ?? string.Empty;
						return true;

					case "Account User Defined 2":
						val = pmDistribution.GetDistributionAccount(connection)?.UserDefined2 ?? string.Empty;
						return true;

					case "Credit Amount":
						val = pmDistribution.CreditAmount.ToString();
						return true;

					case "Debit Amount":
						val = pmDistribution.DebitAmount.ToString();
						return true;

					case "Distribution Reference":
						val = pmDistribution.DistributionReference;
						return true;

					case "Intercompany ID":
						val = pmDistribution.IntercompanyId;
						return true;

					case "Originating Credit Amount":
						val = pmDistribution.OriginatingCreditAmount.ToString();
						return true;

					case "Originating Debit Amount":
						val = pmDistribution.OriginatingDebitAmount.ToString();
						return true;
					
					case "Multi-Currency Debit Minus Credit Amount":
						// Uses the functional amounts, not the originating ones. Debit 150 with
						// credit 0 gives "150", and credit 40 alone gives "-40".
						val = (pmDistribution.DebitAmount - pmDistribution.CreditAmount).ToString();
						return true;
				}
			}
			// Reached only for names without a case. The using block has already released the
			// connection by this point.
			throw new ArgumentOutOfRangeException("Field name '" + fieldName + "' is not part of the check audit distribution detail fields");
		}
		#endregion

		#region General Info Fields
		/// <summary>
		/// Get the value of a general information field for the loaded batch
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="val"></param>
		/// <returns></returns>
		private bool GetGeneralInfoFieldValue(string fieldName, out string val)
		{
			// val starts null, so any field whose source object is missing returns false through
			// the blank check at the end.
			val = null;
			var companyAddress = LoadedBatch.Checkbook?.CompanyAddress;

			// Handled before the switch because it combines three parts. It is skipped only when
			// the address is missing or all three parts are blank.
			if (fieldName == "Company Address|CityStateZip")
			{
				if (companyAddress == null) { return false; }
				if (companyAddress.City.IsNullOrWhiteSpace() && companyAddress.State.IsNullOrWhiteSpace() && companyAddress.ZipCode.IsNullOrWhiteSpace()) { return false; }
				val = companyAddress.City + ", " + companyAddress.State + " " + companyAddress.ZipCode;
				return true;
			}

			switch (fieldName)
			{
				case "Bank Name":
					val = LoadedBatch.Checkbook?.Bank?.BankName;
					break;
				case "Company Location Name":
					val = LoadedBatch.Checkbook?.CompanyAddress?.LocationName;
					break;
				case "Transit Number":
					val = LoadedBatch.Checkbook?.Bank?.TransitNumber;
					break;
				case "Company Address|1":
					val = companyAddress?.Address1;
					break;
				case "Company Address|2":
					val = companyAddress?.Address2;
					break;
				case "Company Address|3":
					val = companyAddress?.Address3;
					break;
				default:
					throw new ArgumentOutOfRangeException("Field name '" + fieldName + "' is not part of the general fields");
			}

			// A null or whitespace value returns false, so that field gets no general info row.
			return !val.IsNullOrWhiteSpace();
		}
		#endregion

		#region Voucher Fields
		/// <summary>
		/// Evaluate fields from the apply detail table
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="pmApply"></param>
		/// <param name="blank"></param>
		/// <param name="val"></param>
		/// <param name="date"></param>
		/// <returns></returns>
		private bool GetCheckAuditApplyDetailFieldValue(string fieldName, PmWorkPaymentApply pmApply, bool blank, out string val, out DateTime date)
		{
			// blank is true only for the GL-category apply fields after a voucher's first
			// qualifying distribution. Amounts and dates then read "BLANK", and text fields read
			// empty.
			val = string.Empty;
			date = DateTime.Today;

			switch (fieldName)
			{
				// Due Date ignores blank and always logs the real due date.
				case "Due Date":
					date = pmApply.DocumentDueDate;
					val = "USINGDATEFIELD";
					return true;
				case "Trade Discount Amount":
					// On an apply record, Trade Discount Amount is always logged as zero, whatever
					// the document holds.
					val = "0";
					return true;
				case "Transaction Long Description":
					// The long description is returned only when AssemblyHelpers reports a version
					// above 16.0: 16.0 gives false, while 16.1 and 17.0 give the text.
					if (AssemblyHelpers.GetVersionMajor() > 16 || (AssemblyHelpers.GetVersionMajor() == 16 && AssemblyHelpers.GetVersionMinor() > 0))
					{
						val = blank ? string.Empty : pmApply.LongDescription;
						return true;
					}
					return false;
				case "Purchases Amount":
				case "New Amount Paid (Tech Knowledge 18381)":
				case "Enhanced Net Check Amount":
					if (blank) { val = "BLANK"; return true; }
					// Purchases Amount is logged only for apply records of type Check. Enhanced
					// Net Check Amount and New Amount Paid pass for every type.
					if (fieldName != "Enhanced Net Check Amount" && pmApply.DocumentType != DocumentType.Check && fieldName != "New Amount Paid (Tech Knowledge 18381)")
						return false;

					decimal paidAmount;

					// A NegativeTotal of zero or less falls back to the outstanding amount:
					// outstanding 100 with discount 2 gives 98.
					if (pmApply.NegativeTotal <= decimal.Zero)
					{
						paidAmount = (pmApply.OutstandingAmount - pmApply.DiscountTakenAmount);
					}
					else
					{
						// A positive NegativeTotal is used instead: 80 with discount 2 gives 78.
						paidAmount = (pmApply.NegativeTotal - pmApply.DiscountTakenAmount);
					}

					// New Amount Paid ends with this first figure. The other two names recompute
					// below.
					if (fieldName == "New Amount Paid (Tech Knowledge 18381)")
					{
						val = paidAmount.ToString();
						return true;
					}


					// Starts again from PaidTotal unless it equals the absolute NegativeTotal,
					// then subtracts discount and write-off. Paid 50, negative total 0, discount 2
					// and write-off 1 give 47. Paid 50 with negative total -50 uses -50 and gives
					// -53.
					if (pmApply.PaidTotal != Math.Abs(pmApply.NegativeTotal))
					{
						paidAmount = pmApply.PaidTotal;
					}
					else
					{
						paidAmount = pmApply.NegativeTotal;
					}

					paidAmount = paidAmount - (pmApply.DiscountTakenAmount + pmApply.WriteOffTotal);

					val = paidAmount.ToString();
					return true;
				case "New Document Amount (Tech Knowledge 18381)":
					val = (blank) ? "BLANK" : pmApply.OutstandingAmount.ToString();
					return true;
				case "Amount Paid":
				case "Voucher Amount Paid":
					val = (blank) ? "BLANK" : pmApply.AmountPaid.ToString();
					return true;
				case "Credit Amount":
				case "Voucher Credit Amount":
					val = (blank) ? "BLANK" : pmApply.CreditAmount.ToString();
					return true;
				case "Credit Document Amount":
				case "Voucher Credit Document Amount":
					val = (blank) ? "BLANK" : pmApply.CreditDocumentAmount.ToString();
					return true;
				case "Discount Date":
				case "Voucher Discount Date":
					date = pmApply.DiscountDate;
					val = (blank) ? "BLANK" : "USINGDATEFIELD";
					return true;
				case "Discount Taken Amount":
				case "Voucher Discount Taken Amount":
					val = (blank) ? "BLANK" : pmApply.DiscountTakenAmount.ToString();
					return true;
				case "Discount Taken Total":
				case "Voucher Discount Taken Total":
					val = (blank) ? "BLANK" : pmApply.DiscountTakenTotal.ToString();
					return true;
				case "Document Amount":
				case "Voucher Document Amount":
					val = (blank) ? "BLANK" : pmApply.DocumentAmount.ToString();
					return true;
				case "Document Date":
				case "Voucher Document Date":
					date = pmApply.DocumentDate;
					val = (blank) ? "BLANK" : "USINGDATEFIELD";
					return true;
				case "Document Number":
				case "Voucher Document Number":
					// Text fields become empty text rather than "BLANK" when blanked, so numbers
					// and text stay distinguishable on the stub.
					val = (blank) ? string.Empty : pmApply.DocumentNumber;
					return true;
				case "GST Discount Amount":
				case "Voucher GST Discount Amount":
					val = (blank) ? "BLANK" : pmApply.GstDiscountAmount.ToString();
					return true;
				case "Voucher Net Check Amount":
					val = (blank) ? "BLANK" : pmApply.NetCheckAmount.ToString();
					return true;
				case "Net Paid Amount":
				case "Voucher Net Paid Amount":
					val = (blank) ? "BLANK" : pmApply.NetPaidAmount.ToString();
					return true;
				case "Outstanding Amount":
				case "Voucher Outstanding Amount":
					val = (blank) ? "BLANK" : pmApply.OutstandingAmount.ToString();
					return true;
				case "Paid Total":
				case "Voucher Paid Total":
					val = (blank) ? "BLANK" : pmApply.PaidTotal.ToString();
					return true;
				case "PPS Amount Deducted":
				case "Voucher PPS Amount Deducted":
					val = (blank) ? "BLANK" : pmApply.PpsAmountDeducted.ToString();
					return true;
				case "Total Document Amount":
				case "Voucher Total Document Amount":
					val = (blank) ? "BLANK" : pmApply.TotalDocumentAmount.ToString();
					return true;
				case "Transaction Description":
				case "Voucher Transaction Description":
					val = (blank) ? string.Empty : pmApply.TransactionDescription;
					return true;
				case "Voucher Number":
				case "Voucher Voucher Number":
					val = (blank) ? string.Empty : pmApply.VoucherNumber;
					return true;
				case "Write Off Amount":
				case "Voucher Write Off Amount":
					val = (blank) ? "BLANK" : pmApply.WriteOffAmount.ToString();
					return true;
				case "Write Off Total":
				case "Voucher Write Off Total":
					val = (blank) ? "BLANK" : pmApply.WriteOffTotal.ToString();
					return true;
				case "Net Check Amount":
					val = (blank) ? "BLANK" : pmApply.NetCheckAmount.ToString();
					return true;
			}

			throw new ArgumentOutOfRangeException("Field name '" + fieldName + "' is not part of the check audit apply detail fields");
		}

		/// <summary>
		/// Get the value associated with the specified field from the transaction header
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="pmDocument"></param>
		/// <param name="val"></param>
		/// <param name="date"></param>
		/// <returns></returns>
		private bool GetVoucherFieldValue(string fieldName, PmDocument pmDocument, out string val, out DateTime date)
		{
			// Amounts come from originating values for multi-currency documents and from
			// functional values otherwise.
			val = string.Empty;
			date = DateTime.Today;

			// Cram Credit Memos/Returns to be negative
			decimal cramAmount = (pmDocument.DocumentType == DocumentType.Return) ? -1.0M : 1.0M;

			// Returns are negated through cramAmount, so a return with tax 10 logs -10 and any
			// other type logs 10. Text fields are returned as stored, possibly null; the caller
			// turns null into empty text.
			switch (fieldName)
			{
				case "1099 Amount":
					val = (((pmDocument.IsMultiCurrencyDocument) ? pmDocument.MultiCurrencyInfo.Originating1099Amount : pmDocument.Ten99Amount) * cramAmount).ToString();
					return true;
				case "Document Type":
					// Logs the enum member's name, not its number.
					val = pmDocument.DocumentType.ToString();
					return true;
				case "Freight Amount":
					val = (((pmDocument.IsMultiCurrencyDocument) ? pmDocument.MultiCurrencyInfo.OriginatingFreightAmount : pmDocument.FreightAmount) * cramAmount).ToString();
					return true;
				case "Misc Charges Amount":
					val = (((pmDocument.IsMultiCurrencyDocument) ? pmDocument.MultiCurrencyInfo.OriginatingMiscChargesAmount : pmDocument.MiscChargesAmount) * cramAmount).ToString();
					return true;
				case "Payment Terms ID":
					val = pmDocument.PaymentTermsId;
					return true;
				case "Posting Date":
					val = "USINGDATEFIELD";
					date = pmDocument.PostingDate;
					return true;
				case "Purchase Order Number":
					val = pmDocument.PurchaseOrderNumber;
					return true;
				case "Purchases Amount":
					val = (((pmDocument.IsMultiCurrencyDocument) ? pmDocument.MultiCurrencyInfo.OriginatingPurchasesAmount : pmDocument.PurchasesAmount) * cramAmount).ToString();
					return true;
				case "Shipping Method":
					val = pmDocument.ShippingMethod;
					return true;
				case "Tax Amount":
					val = (((pmDocument.IsMultiCurrencyDocument) ? pmDocument.MultiCurrencyInfo.OriginatingTaxAmount : pmDocument.TaxAmount) * cramAmount).ToString();
					return true;
				case "Tax Schedule ID":
					val = pmDocument.TaxScheduleId;
					return true;
				case "Trade Discount Amount":
					val = (((pmDocument.IsMultiCurrencyDocument) ? pmDocument.MultiCurrencyInfo.OriginatingTradeDiscountAmount : pmDocument.TradeDiscountAmount) * cramAmount).ToString();
					return true;
				case "TRX Source":
					val = pmDocument.TrxSource;
					return true;
			}
			throw new ArgumentOutOfRangeException("Field name '" + fieldName + "' is not part of the check audit voucher fields");
		}
		#endregion

		#region Utility Methods
		/// <summary>
		/// Move the contents of BatchFrom to BatchTo
		/// </summary>
		/// <param name="connectionString"></param>
		/// <param name="paymentNumber"></param>
		/// <param name="fromBatchNumber"></param>
		/// <param name="toBatchNumber"></param>
		/// <param name="queueType"></param>
		public static void MoveLogToBatch(string connectionString, string paymentNumber, string fromBatchNumber, string toBatchNumber, QueueType queueType)
		{
			// Moves one payment's stored log from fromBatchNumber to toBatchNumber. It adjusts or
			// removes the source batch record, creates or updates the target record, then repoints
			// the payment's header, detail and currency rows.
			using (SqlConnection connection = ConnectionFactory.GetConnection(connectionString))
			{
				// Opened here so that Batch.Get and the model work on the same open connection.
				if (connection.State != ConnectionState.Open) { connection.Open(); }
				using (var companyModel = new CompanyModel(connection))
				{
					// Get full payment log record
					var paymentItem = companyModel.MeCheckAuditHdr.Where(cah => cah.BatchNumber == fromBatchNumber && cah.PaymentNumber == paymentNumber && cah.QueueId == queueType).FirstOrDefault();
					// Nothing is moved when the payment has no header in the source batch of this
					// queue, and the caller gets no signal.
					if (paymentItem == null) { return; }

					// The target checkbook comes from the "XPM_Cchecks" batch named toBatchNumber
					// when it exists. Otherwise the source record's checkbook is kept.
					var batch = Batch.Get(connection, "XPM_Cchecks", toBatchNumber);

					// Adjust the check totals for the batches
					var fromBatch = companyModel.MeCheckAudit.Where(ca => ca.QueueId == queueType && ca.BatchNumber == fromBatchNumber).FirstOrDefault();
					if (fromBatch == null) { return; }

					// The source record is dropped when its total equals the payment amount, and
					// reduced otherwise: 300 minus 100 leaves 200 and one fewer check. The test is
					// on amounts, not on CheckCount.
					if (fromBatch.CheckAmount == paymentItem.CheckAmount)
					{
						companyModel.MeCheckAudit.Remove(fromBatch);
					}
					else
					{
						fromBatch.CheckAmount -= paymentItem.CheckAmount;
						fromBatch.CheckCount -= 1;
					}

					try
					{
						// Saved before the target is read, so the source change is already stored
						// if a later step throws.
						companyModel.SaveChanges();

						var toBatch = companyModel.MeCheckAudit.Where(ca => ca.QueueId == queueType && ca.BatchNumber == toBatchNumber).FirstOrDefault();
						// Move the batch packet log record
						string batchNumberColumnNameMeCheckAuditGenInfo = ObjectHelpers.GetClassColumnName<MeCheckAuditGenInfo>("BatchNumber");
						string checkbookIdColumnNameMeCheckAuditGenInfo = ObjectHelpers.GetClassColumnName<MeCheckAuditGenInfo>("CheckbookId");
						string queueIdColumnNameMeCheckAuditGenInfo = ObjectHelpers.GetClassColumnName<MeCheckAuditGenInfo>("QueueId");

						SqlParameter fromBatchParam = new SqlParameter("FromBatchNumber", fromBatchNumber);
						SqlParameter toBatchParam = new SqlParameter("ToBatchNumber", toBatchNumber);
						SqlParameter queueTypeParam = new SqlParameter("QueueType", (int)queueType);
						// The value of this parameter is both the target checkbook and the value
						// an existing target's checkbook is compared with below.
						SqlParameter checkbookIdParam = new SqlParameter("CheckbookId", batch?.CheckbookId ?? fromBatch.CheckbookId);

						// A new target record copies the source record's settings with a count of
						// 1 and this payment's amount. The source's general info rows are then
						// copied under the new batch number and checkbook.
						if (toBatch == null)
						{
							companyModel.MeCheckAudit.Add(new MeCheckAudit
							{
								BatchDate = fromBatch.BatchDate,
								BatchNumber = toBatchNumber,
								CheckAmount = paymentItem.CheckAmount,
								CheckbookId = batch?.CheckbookId ?? fromBatch.CheckbookId,
								CheckCount = 1,
								CreatedDate = DateTime.Today,
								CreatedUserId = fromBatch.CreatedUserId,
								CurrencyId = fromBatch.CurrencyId,
								CurrencyIndex = fromBatch.CurrencyIndex,
								DocumentNumber = fromBatch.DocumentNumber,
								MeAttachmentIds_1 = fromBatch.MeAttachmentIds_1,
								MeAttachmentIds_2 = fromBatch.MeAttachmentIds_2,
								MeAttachmentIds_3 = fromBatch.MeAttachmentIds_3,
								MeAttachmentIds_4 = fromBatch.MeAttachmentIds_4,
								MeAttachmentIds_5 = fromBatch.MeAttachmentIds_5,
								MeAttachmentIds_6 = fromBatch.MeAttachmentIds_6,
								MeBatchCheckbookId = fromBatch.MeBatchCheckbookId,
								MeCheckStbFile = fromBatch.MeCheckStbFile,
								MeCheckStbVersion = fromBatch.MeCheckStbVersion,
								MeCopyOverflowStbFile = fromBatch.MeCopyOverflowStbFile,
								MeCopyOverflowStbVersion = fromBatch.MeCopyOverflowStbVersion,
								MeCopyStbFile = fromBatch.MeCopyStbFile,
								MeCopyStbVersion = fromBatch.MeCopyStbVersion,
								MeOrigBatchNumber = fromBatch.MeOrigBatchNumber,
								MeOverflowStbFile = fromBatch.MeOverflowStbFile,
								MeOverflowStbVersion = fromBatch.MeOverflowStbVersion,
								MePath = fromBatch.MePath,
								MeRefundChecksOverflowStbFile = fromBatch.MeRefundChecksOverflowStbFile,
								MeRefundChecksOverflowStbVersion = fromBatch.MeRefundChecksOverflowStbVersion,
								MeRefundChecksStbFile = fromBatch.MeRefundChecksStbFile,
								MeRefundChecksStbVersion = fromBatch.MeRefundChecksStbVersion,
								MeSeqNumber = fromBatch.MeSeqNumber,
								MeUserId1 = fromBatch.MeUserId1,
								MeUserId2 = fromBatch.MeUserId2,
								PaymentNumber = fromBatch.PaymentNumber,
								QueueId = fromBatch.QueueId,
								Time = fromBatch.Time,
								UserId = fromBatch.UserId
							});

							// Move from batch to existing batch and add the amount
							string tableNameMeCheckAuditGenInfo = ObjectHelpers.GetClassTableName<MeCheckAuditGenInfo>();

							string categoryNameColumnName = ObjectHelpers.GetClassColumnName<MeCheckAuditGenInfo>("CategoryName");
							string sequenceNumberColumnName = ObjectHelpers.GetClassColumnName<MeCheckAuditGenInfo>("SequenceNumber");
							string fieldValueColumnName = ObjectHelpers.GetClassColumnName<MeCheckAuditGenInfo>("FieldValue");
							string meSeqNumberColumnName = ObjectHelpers.GetClassColumnName<MeCheckAuditGenInfo>("MeSeqNumber");
							string userIdColumnName = ObjectHelpers.GetClassColumnName<MeCheckAuditGenInfo>("UserId");
							string meFieldNameColumnName = ObjectHelpers.GetClassColumnName<MeCheckAuditGenInfo>("MeFieldName");
							string dateColumnName = ObjectHelpers.GetClassColumnName<MeCheckAuditGenInfo>("Date");

							// INSERT…SELECT copies rows inside the database. Both column lists are
							// built from the same names in the same order, so each value lands in
							// its own column.
							string sql = ""
								+ " INSERT INTO " + tableNameMeCheckAuditGenInfo + " ([" + batchNumberColumnNameMeCheckAuditGenInfo + "],[" + checkbookIdColumnNameMeCheckAuditGenInfo + "]," + string.Join(",", new List<string>
								{
									queueIdColumnNameMeCheckAuditGenInfo,
									categoryNameColumnName,
									dateColumnName,
									fieldValueColumnName,
									meFieldNameColumnName,
									meSeqNumberColumnName,
									sequenceNumberColumnName,
									userIdColumnName
								}.Select(s => "[" + s + "]")) + ")"
								+ "  SELECT @ToBatchNumber, @CheckbookId, " + string.Join(",", new List<string>
								{
									queueIdColumnNameMeCheckAuditGenInfo,
									categoryNameColumnName,
									dateColumnName,
									fieldValueColumnName,
									meFieldNameColumnName,
									meSeqNumberColumnName,
									sequenceNumberColumnName,
									userIdColumnName
								}.Select(s => "[" + s + "]")) + ""
								+ "  FROM " + tableNameMeCheckAuditGenInfo + ""
								+ "  WHERE [" + batchNumberColumnNameMeCheckAuditGenInfo + "] = @FromBatchNumber " 
								+ "	AND [" + queueIdColumnNameMeCheckAuditGenInfo + "] = @QueueType " 
								+ "";
							// This is the first command these parameter objects are handed to, so
							// they are passed without cloning.
							companyModel.Database.ExecuteSqlCommand(sql, new SqlParameter[] { fromBatchParam, toBatchParam, queueTypeParam, checkbookIdParam });

						}
						else
						{
							toBatch.CheckAmount += paymentItem.CheckAmount;
							toBatch.CheckCount += 1;
							// An existing target on another checkbook is moved to the new
							// checkbook together with all its general info rows, keeping one
							// checkbook per batch.
							if (toBatch.CheckbookId != (string)checkbookIdParam.Value)
							{
								toBatch.CheckbookId = batch?.CheckbookId ?? fromBatch.CheckbookId;
								// Change the checkbook ID of the batch packet log to match - all must have the same ID
								string tableNameMeCheckAuditGenInfo = ObjectHelpers.GetClassTableName<MeCheckAuditGenInfo>();
								string sql = ""
									+ " UPDATE " + tableNameMeCheckAuditGenInfo + ""
									+ "  SET [" + checkbookIdColumnNameMeCheckAuditGenInfo + "] = @CheckbookId"
									+ "  WHERE [" + batchNumberColumnNameMeCheckAuditGenInfo + "] = @ToBatchNumber " 
									+ "	AND [" + queueIdColumnNameMeCheckAuditGenInfo + "] = @QueueType " 
									+ "";
								// Only one branch runs, so each parameter object reaches a command
								// uncloned at most once before the cloned copies below.
								companyModel.Database.ExecuteSqlCommand(sql, new SqlParameter[] { toBatchParam, queueTypeParam, checkbookIdParam });
							}
						}

						// Saves the target record's changes before the payment's rows are
						// repointed.
						companyModel.SaveChanges();

						// Move the voucher and related log records

						string documentNumberColumnNameMeCheckAuditHdr = ObjectHelpers.GetClassColumnName<MeCheckAuditHdr>("DocumentNumber");
						SqlParameter documentNumberParam = new SqlParameter("DocumentNumber", paymentItem.DocumentNumber);
						// The batch number and checkbook column names from the general info
						// mapping, plus the header's DocumentNumber name, are used for all three
						// tables, so those tables must share the names.
						var tablesToProcess = new List<string> {
						ObjectHelpers.GetClassTableName<MeCheckAuditHdr>(),
						ObjectHelpers.GetClassTableName<MeCheckAuditDetail>(),
						ObjectHelpers.GetClassTableName<MeCheckAuditCurrencyDetail>() 
						};
						foreach (var table in tablesToProcess)
						{
							// Entity Framework keeps each SqlParameter in the command it was first given to, so
							// later commands take copies.
							companyModel.Database.ExecuteSqlCommand(""
								+ " UPDATE [" + table + "] " 
								+ " SET [" + batchNumberColumnNameMeCheckAuditGenInfo + "] = @ToBatchNumber, "
								+ "	[" + checkbookIdColumnNameMeCheckAuditGenInfo + "] = @CheckbookId"
								+ " WHERE [" + batchNumberColumnNameMeCheckAuditGenInfo + "] = @FromBatchNumber " 
								+ "	AND [" + documentNumberColumnNameMeCheckAuditHdr + "] = @DocumentNumber"
								+ "", new SqlParameter[] { fromBatchParam, toBatchParam, checkbookIdParam, documentNumberParam }.Select(p => ((ICloneable)p).Clone()).ToArray());
						}

						connection.Close();
					}
					catch (Exception)
					{
						// The connection is closed and the error rethrown to the caller. Changes
						// already saved stay saved.
						if (connection != null && connection.State == ConnectionState.Open)
						{
							connection.Close();
						}
						throw;
					}
					finally
					{
						if (connection != null)
						{
							connection.Dispose();
						}
					}
				}

			}
		}

		/// <summary>
		/// Used to rename (change BatchNumber) to batches that have already had their audit log written
		/// </summary>
		/// <param name="connectionString"></param>
		/// <param name="fromBatchNumber"></param>
		/// <param name="toBatchNumber"></param>
		public static void RenameBatch(string connectionString, string fromBatchNumber, string toBatchNumber)
		{
			// The column name comes from the MeCheckAudit mapping and is used for all five tables,
			// so each must name its batch number column the same way.
			string batchNumberColumnName = ObjectHelpers.GetClassColumnName<MeCheckAudit>("BatchNumber");

			SqlConnection connection = ConnectionFactory.GetConnection(connectionString);
			// One command object carries both parameters for every table, so no parameter is ever
			// handed to a second command.
			using (var command = new SqlCommand("", connection))
			{
				command.Parameters.Add(new SqlParameter("FromBatchNumber", fromBatchNumber));
				command.Parameters.Add(new SqlParameter("ToBatchNumber", toBatchNumber));

				var tableNames = new List<string>
				{
					ObjectHelpers.GetClassTableName<MeCheckAudit>(),
					ObjectHelpers.GetClassTableName<MeCheckAuditHdr>(),
					ObjectHelpers.GetClassTableName<MeCheckAuditGenInfo>(),
					ObjectHelpers.GetClassTableName<MeCheckAuditDetail>(),
					ObjectHelpers.GetClassTableName<MeCheckAuditCurrencyDetail>()
				};

				SqlTransaction trx = null;
				try
				{
					if (connection.State != ConnectionState.Open) connection.Open();
					// All five tables are renamed in one transaction, so a failure renames
					// nothing. The match is on batch number alone, across every checkbook, queue
					// and user.
					trx = connection.BeginTransaction();
					command.Transaction = trx;

					foreach (var table in tableNames)
					{

						command.CommandText = ""
							+ "	UPDATE [" + table + "]"
							+ " SET [" + batchNumberColumnName + "] = @ToBatchNumber"
							+ " WHERE [" + batchNumberColumnName + "] = @FromBatchNumber "
							+ "";
						command.ExecuteNonQuery();
					}
					trx.Commit();
					connection.Close();
				}
				catch (Exception)
				{
					if (connection.State == ConnectionState.Open)
					{
						if (trx != null)
							trx.Rollback();
						connection.Close();
					}
					throw;
				}
				finally
				{
					connection.Dispose();
				}
			}
		}
		#endregion

		#endregion

		/// <summary>
		/// Populates Audit Log data from existing records
		/// </summary>
		/// <param name="checkBookId"></param>
		/// <param name="batchNumber"></param>
		/// <param name="userId"></param>
		/// <param name="documentNumber"></param>
		public void ReadAuditDetail(string checkBookId, string batchNumber, string userId = null, string documentNumber = null)
		{
			// Reloads the in-memory log from stored rows, trying the history tables first and then
			// the pending ones. A null userId or documentNumber matches everything. The currency
			// detail list is left as it was.
			DocumentState state = DocumentState.Posted;
			using (SqlConnection connection = ConnectionFactory.GetConnection(_connectionString))
			{
				using (var companyModel = new CompanyModel(connection))
				{
					// The cast converts the history row to the pending type, so both sources fill
					// the same property.
					this.CheckAudit = (MeCheckAudit)companyModel.MeCheckAuditHist
						.Where(ca =>
							ca.QueueId == this.QueueType &&
							ca.CheckbookId == checkBookId &&
							ca.BatchNumber == batchNumber &&
							(ca.UserId == userId || userId == null))
						.FirstOrDefault();

					// Not in history, check pending table
					if (this.CheckAudit == null)
					{
						this.CheckAudit = companyModel.MeCheckAudit
							.Where(ca =>
								ca.QueueId == this.QueueType &&
								ca.CheckbookId == checkBookId &&
								ca.BatchNumber == batchNumber &&
								 (ca.UserId == userId || userId == null))
							.FirstOrDefault();

						// still not found, bail
						if (this.CheckAudit == null) return;

						// The batch record exists only in the pending tables, so the lists below
						// come from the pending tables too.
						state = DocumentState.Batch;
					}
					else
					{
						state = DocumentState.Posted;
					}

					if (state == DocumentState.Posted)
					{
						// Rows are materialised with ToList before the cast, so the conversion
						// runs in memory rather than inside the database query.
						this.BatchGeneralInfoFields = companyModel
							.MeCheckAuditGenInfoHist
							.Where(gi =>
								gi.QueueId == this.QueueType &&
								gi.CheckbookId == checkBookId &&
								gi.BatchNumber == batchNumber &&
								 (gi.UserId == userId || userId == null)
							).ToList()
							.Select(f => (MeCheckAuditGenInfo)f)
							.ToList();

						// documentNumber narrows only the headers and details. General info rows
						// belong to the whole batch.
						this.CheckAuditHeaders = companyModel
							.MeCheckAuditHdrHist
							.Where(cah =>
								cah.QueueId == this.QueueType &&
								cah.CheckbookId == checkBookId &&
								cah.BatchNumber == batchNumber &&
									(cah.UserId == userId || userId == null) &&
									(cah.DocumentNumber == documentNumber || documentNumber == null)
							).ToList()
							.Select(f => (MeCheckAuditHdr)f)
							.ToList();

						this.CheckAuditDetails = companyModel
							.MeCheckAuditDetailHist
							.Where(cad =>
								cad.QueueId == this.QueueType &&
								cad.CheckbookId == checkBookId &&
								cad.BatchNumber == batchNumber &&
									(cad.UserId == userId || userId == null) &&
									(cad.DocumentNumber == documentNumber || documentNumber == null)
							).ToList()
							.Select(f => (MeCheckAuditDetail)f)
							.ToList();
					}
					else
					{
						this.BatchGeneralInfoFields = companyModel
							.MeCheckAuditGenInfo
							.Where(gi =>
								gi.QueueId == this.QueueType &&
								gi.CheckbookId == checkBookId &&
								gi.BatchNumber == batchNumber &&
								(gi.UserId == userId || userId == null))
							.ToList();

						this.CheckAuditHeaders = companyModel
							.MeCheckAuditHdr
							.Where(cah =>
								cah.QueueId == this.QueueType &&
								cah.CheckbookId == checkBookId &&
								cah.BatchNumber == batchNumber &&
										(cah.UserId == userId || userId == null) &&
										(cah.DocumentNumber == documentNumber || documentNumber == null))
							.ToList();

						this.CheckAuditDetails = companyModel
							.MeCheckAuditDetail
							.Where(cad =>
								cad.QueueId == this.QueueType &&
								cad.CheckbookId == checkBookId &&
								cad.BatchNumber == batchNumber &&
									(cad.UserId == userId || userId == null) &&
									(cad.DocumentNumber == documentNumber || documentNumber == null))
							.ToList();
					}
				}
			}
		}

		/// <summary>
		/// Looks up the document and builds the folder and file names from up to six configured
		/// components, in order 1 to 6, skipping blank ones. Returns false only when the document
		/// is missing; an unrecognised component throws.
		/// </summary>
		public bool GetPdfFileName(DocumentType documentType, string voucherNumber, out string folderName, out string fileName)
		{
			folderName = string.Empty;
			fileName = string.Empty;

			using (SqlConnection connection = ConnectionFactory.GetConnection(_connectionString))
			{
				PmDocument document = PmDocument.Get(connection, documentType, voucherNumber);
				if (document == null) return false;

				// Generate folder name
				for (int fieldIndex = 1; fieldIndex < 7; fieldIndex++)
				{
					// Components are trimmed before matching, so stored padding does not change
					// the name.
					string fieldName = GlobalSetup.MeFolderComponents(fieldIndex)?.Trim();
					if (fieldName.IsNullOrWhiteSpace())
					{
						continue;
					}

					switch (fieldName)
					{
						case "Batch Number":
							// Each folder component adds a backslash and a value, so Checkbook ID
							// followed by Batch Number gives "\CHK\BATCH 1".
							folderName += "\\" + document.BatchNumber;
							break;
						case "Chequebook ID":
						case "Checkbook ID":
							folderName += "\\" + document.CheckbookId;
							break;
						case "Company ID":
							folderName += "\\" + CompanyConfiguration.DatabaseName;
							break;
						case "Date":
							folderName += $"\\{document.DocumentDate:yyyy-MM-dd}";
							break;
						case "Vendor ID or Employee ID":
							folderName += "\\" + document.VendorId;
							break;
						case "Cheque Number":
						case "Check Number":
							folderName += "\\" + document.DocumentNumber;
							break;
						default:
							throw new NotImplementedException("Field '" + fieldName + "' is not implemented for PDF folder name");
					}
				}

				// Generate file name
				for (int fieldIndex = 1; fieldIndex < 7; fieldIndex++)
				{
					string fieldName = GlobalSetup.MeNameComponents(fieldIndex)?.Trim();
					if (fieldName.IsNullOrWhiteSpace())
					{
						continue;
					}

					switch (fieldName)
					{
						case "Batch Number":
							fileName += "_" + document.BatchNumber;
							break;
						// The file loop matches "ChequebookId", while the folder loop matches
						// "Chequebook ID".
						case "ChequebookId":
						case "Checkbook ID":
							fileName += "_" + document.CheckbookId;
							break;
						case "Company ID":
							fileName += "_" + CompanyConfiguration.DatabaseName;
							break;
						case "Date":
							fileName += $"_{document.DocumentDate:yyyy-MM-dd}";
							break;
						case "Vendor ID or Employee ID":
							fileName += "_" + document.VendorId;
							break;
						case "Cheque Number":
						case "Check Number":
							fileName += "_" + document.DocumentNumber;
							break;
						default:
							throw new NotImplementedException("Field '" + fieldName + "' is not implemented for PDF file name");
					}
				}

				// The leading underscore is dropped and spaces are removed: "_BATCH 1_1001"
				// becomes "BATCH1_1001", and "\CHK\BATCH 1" becomes "\CHK\BATCH1".
				fileName = fileName.TrimStart('_').Replace(" ", string.Empty);
				folderName = folderName.Replace(" ", string.Empty);

				return true;
			}
		}

		public bool NeedToSaveArchive()
		{
			// False when check auditing is off globally. Otherwise true only for the eight queue
			// types listed.
			if (!GlobalSetup.EnableCheckAudit) return false;

			switch (QueueType)
			{
				case QueueType.PmBatch:
				case QueueType.PmTransaction:
				case QueueType.PmRemittance:
				case QueueType.PmReprint:
				case QueueType.PmMiscellaneous:
				case QueueType.UprPrint:
				case QueueType.UprReprint:
				case QueueType.CdnBatch:
					break;
				default:
					return false;
			}

			return true;
		}

		public bool MoveToHistory(string checkbookId, string batchNumber, string paymentNumber, string documentNumber, out string exceptionMessage)
		{
			exceptionMessage = string.Empty;
			// Queue types with a fixed user, such as PmBatch with "PMBATCH", match rows written
			// under that name. Other queues fall back to ApplicationUserId.
			string userId = GetQueueUser(QueueType) ?? ApplicationUserId;
			bool isReprint = false;

			if (batchNumber == "MISCELLANEOUS")
			{
				// The MISCELLANEOUS batch always uses the payment number "Miscellaneous Check" and
				// is never treated as a reprint.
				paymentNumber = "Miscellaneous Check";
			}
			else
			{
				// A payment already in history for this checkbook and queue counts as a reprint.
				// Its history headers then get CheckAmount 0.
				isReprint = IsReprint(checkbookId, paymentNumber);
			}

			using (SqlConnection connection = ConnectionFactory.GetConnection(_connectionString))
			{
				using (var companyModel = new CompanyModel(connection))
				{
					try
					{
						var logLoaded = companyModel.MeCheckAudit
							.Where(ca =>
								ca.QueueId == this.QueueType &&
								ca.CheckbookId == checkbookId &&
								ca.BatchNumber == batchNumber &&
								ca.UserId == userId
							).FirstOrDefault();
						// Without a pending batch record for this checkbook, batch and user there
						// is nothing to move. False is returned with an empty message.
						if (logLoaded == null) { return false; }

						// The batch record's MeSeqNumber selects which currency, general info and
						// detail rows belong to it.
						int sequenceNumber = logLoaded.MeSeqNumber;
						// Every row moved here shares this history index. If the batch's newest
						// history record has index 2, this move uses 3.
						int nextIndex = this.GetNextHistoryIndex(checkbookId, batchNumber, userId);

						// Batch
						companyModel.MeCheckAuditHist.Add(
							((MeCheckAuditHist)logLoaded).DoFirst(ca =>
							{
								// Posting date and posting user are set only on the batch record.
								// The other history rows receive just the index.
								ca.IndexLong = nextIndex;
								ca.PostedDate = DateTime.Today;
								ca.PostedUserId = this.ApplicationUserId;
							}));
						// Removals are only staged in the context. Nothing is deleted until
						// SaveChanges runs in the transaction below.
						companyModel.MeCheckAudit.Remove(logLoaded);

						// Currency Details
						var loadedCurrencyInfo = companyModel.MeCheckAuditCurrencyDetail
							.Where(cd =>
								cd.QueueId == this.QueueType &&
								cd.BatchNumber == batchNumber &&
								cd.CheckbookId == checkbookId &&
								(cd.DocumentNumber == documentNumber || documentNumber == null) &&
								cd.UserId == userId &&
								cd.MeSeqNumber == sequenceNumber
							).ToList();
						// Currency rows are matched by document number when one is given, so a
						// named document moves only its own currency row.
						companyModel.MeCheckAuditCurrencyDetailHist.AddRange(
							loadedCurrencyInfo
							.Select(cd =>
							{
								return ((MeCheckAuditCurrencyDetailHist)cd).DoFirst(d => d.IndexLong = nextIndex);
							}
							));
						companyModel.MeCheckAuditCurrencyDetail.RemoveRange(loadedCurrencyInfo);

						// Payment PWork
						var loadedHeaders = (batchNumber == "TRXCHECK")
							? companyModel.MeCheckAuditHdr
							.Where(cah =>
								cah.QueueId == this.QueueType &&
								cah.BatchNumber == batchNumber &&
								cah.CheckbookId == checkbookId &&
								(cah.DocumentNumber == documentNumber || documentNumber == null) &&
								(cah.PaymentNumber == paymentNumber || paymentNumber == null) &&
								cah.UserId == userId
							).ToList()
							: companyModel.MeCheckAuditHdr
							.Where(cah =>
								cah.QueueId == this.QueueType &&
								cah.BatchNumber == batchNumber &&
								cah.CheckbookId == checkbookId &&
								cah.UserId == userId
							).ToList();
						// For TRXCHECK batches only the named document and payment move. For other
						// batches every header of the batch and user moves, whatever
						// documentNumber or paymentNumber say.
						companyModel.MeCheckAuditHdrHist.AddRange(
							loadedHeaders
							.Select(cah =>
							{
								return ((MeCheckAuditHdrHist)cah).DoFirst(d =>
								{
									d.IndexLong = nextIndex;
									if (isReprint) d.CheckAmount = 0M;
								});
							}));
						companyModel.MeCheckAuditHdr.RemoveRange(loadedHeaders);

						// User ID Batch Refund
						var loadedGenDetails = companyModel.MeCheckAuditGenInfo
							.Where(gi =>
								gi.BatchNumber == batchNumber &&
								gi.CheckbookId == checkbookId &&
								gi.QueueId == this.QueueType &&
								gi.UserId == userId &&
								gi.MeSeqNumber == sequenceNumber
							).ToList();
						companyModel.MeCheckAuditGenInfoHist.AddRange(
							loadedGenDetails
							.Select(gi =>
							{
								return ((MeCheckAuditGenInfoHist)gi).DoFirst(d => d.IndexLong = nextIndex);
							})
						);
						companyModel.MeCheckAuditGenInfo.RemoveRange(loadedGenDetails);

						// User ID Batch Refund Details
						var loadedDetails = companyModel.MeCheckAuditDetail
							.Where(cad =>
								cad.QueueId == this.QueueType &&
								cad.BatchNumber == batchNumber &&
								cad.CheckbookId == checkbookId &&
								cad.UserId == userId &&
								cad.MeSeqNumber == sequenceNumber
							).ToList();
						// Detail and general info rows are matched by batch, user and MeSeqNumber,
						// not by document number, so they move as a whole even when one document
						// is named.
						companyModel.MeCheckAuditDetailHist.AddRange(
							loadedDetails
							.Select(cad =>
							{
								return ((MeCheckAuditDetailHist)cad).DoFirst(d => d.IndexLong = nextIndex);
							})
						);
						companyModel.MeCheckAuditDetail.RemoveRange(loadedDetails);

						// All staged adds and removals are saved in one transaction, so the
						// history copies and the pending deletions commit or roll back together.
						using (var dbTransaction = companyModel.Database.BeginTransaction())
						{
							try
							{
								companyModel.SaveChanges();
								dbTransaction.Commit();

							}
							catch (Exception)
							{
								dbTransaction.Rollback();
								throw;
							}
						}
					}
					catch (Exception ex)
					{
						exceptionMessage = ex.GetMessageRecursively() + Environment.NewLine + ex.StackTrace;
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Retrieves the last index for the given batch and user and increments by one (Zero-Based counting)
		/// </summary>
		/// <param name="checkbookId"></param>
		/// <param name="batchNumber"></param>
		/// <param name="userId"></param>
		/// <returns></returns>
		private int GetNextHistoryIndex(string checkbookId, string batchNumber, string userId)
		{
			using (SqlConnection connection = ConnectionFactory.GetConnection(_connectionString))
			{
				using (var companyModel = new CompanyModel(connection))
				{
					// Takes the IndexLong of the newest history record by DexRowID and adds 1.
					// With no history, FirstOrDefault gives 0, so the first index is 1.
					return companyModel.MeCheckAuditHist
						.Where(cah =>
							cah.QueueId == this.QueueType &&
							cah.CheckbookId == checkbookId &&
							cah.BatchNumber == batchNumber &&
							cah.UserId == userId
						)
						.OrderByDescending(cah => cah.DexRowID)
						.Select(cah => cah.IndexLong)
						.FirstOrDefault() + 1;
				}
			}
		}

		/// <summary>
		/// Determines if the selected payment has been printed more than once - Usefull in pluginging the previous amount and not printing the net amount to be paid
		/// </summary>
		/// <param name="checkbookId"></param>
		/// <param name="paymentNumber"></param>
		/// <returns></returns>
		private bool IsReprint(string checkbookId, string paymentNumber)
		{
			// A blank payment number is never a reprint. The history check ignores batch and user,
			// so an entry in any earlier batch of this checkbook and queue counts.
			if (paymentNumber.IsNullOrWhiteSpace()) { return false; }
			using (SqlConnection connection = ConnectionFactory.GetConnection(_connectionString))
			{
				using (var companyModel = new CompanyModel(connection))
				{
					if (companyModel.MeCheckAuditHist
						.Where(cah =>
							cah.QueueId == this.QueueType &&
							cah.CheckbookId == checkbookId &&
							cah.PaymentNumber == paymentNumber)
						.Count() > 0)
					{
						return true;
					}
				}
			}

			return false;
		}

		private static string GetQueueUser(QueueType queueType)
		{
			// Five queue types have fixed user names, and every other type returns null.
			switch (queueType)
			{
				case QueueType.PmBatch:
					return "PMBATCH";

				case QueueType.PmRemittance:
					return "PMREMITTANCE";

				case QueueType.PmReprint:
					return "PMREPRINT";

				case QueueType.UprReprint:
					return "UPRREPRINT";

				case QueueType.CdnBatch:
					return "CDNPAYROLL";
			}

			return null;
		}

		#region Batch Print Methods

		public bool InitializePrintEngine(string traceFileName, string traceLevel, string automatedTesting, bool includeProcessId)
		{
			// Creates the engine on first use and returns its Initialize result. Later calls reuse
			// the same engine.
			return (PrintEngine ?? (PrintEngine = new ZalvarioPE.ElravioMain())).Initialize(
				traceFileName,
				traceLevel,
				automatedTesting,
				includeProcessId
			);
		}

		public bool PrintLogToPdf(out string exceptionMessage)
		{
			// Needs CheckAudit and the lists from LoadAuditDetail or ReadAuditDetail. Sends the
			// batch fields, then each header's detail fields, prints each check to PDF, and prints
			// the queue only if at least one PDF was printed.
			exceptionMessage = string.Empty;
			try
			{
				using (SqlConnection connection = ConnectionFactory.GetConnection(_connectionString))
				{

					#region Print Log To PDF

					#region Final Validations

					// Validate that all necessary information was loaded
					if (CheckAudit == null)
						throw new ArgumentException("Data not loaded for printing");

					#endregion

					// Initialize print engine if necessary
					if (PrintEngine == null)
						PrintEngine = new ZalvarioPE.ElravioMain();

					// Set System connection information
					PrintEngine.SetCredentials(
						SystemDatabaseName,
						DatabaseName,
						ServerName,
						UserId,
						Password
					);

					// Start the PrintEngine log printing

					// Write batch fields
					string category = string.Empty;
					// Fields are sent in sequence order, and a category is announced only when it
					// changes, so rows of one category should sit together in that order.
					foreach (var field in BatchGeneralInfoFields.OrderBy(f => f.SequenceNumber))
					{
						if (field.CategoryName != category)
						{
							category = field.CategoryName;
							PrintEngine.SendCategory(category);
						}

						// The marker is replaced by month, day and year sent as separate strings.
						// int ToString adds no leading zeros, so the fifth month is sent as "5".
						if (field.FieldValue == "USINGDATEFIELD")
						{
							PrintEngine.SendFieldDateValue(field.MeFieldName, field.Date.Month.ToString(), field.Date.Day.ToString(), field.Date.Year.ToString());
						}
						else
						{
							PrintEngine.SendFieldValue(field.MeFieldName, field.FieldValue);
						}
					}

					// Get currency formatting information
					var multiCurrencySetup = MultiCurrencySetup.Get(connection);

					// pdfPath is Path.GetDirectoryName of PdfBaseFolder, so "D:\Pdfs\" yields
					// "D:\Pdfs" but "D:\Pdfs" yields "D:\". The folder from GetPdfFileName, which
					// starts with a backslash, is appended to it.
					bool pdfPrinted = false;
					bool currencyHasBeenSet = false;

					// Clean up the batch name
					string pdfPath = Path.GetDirectoryName(this.GlobalSetup.PdfBaseFolder);

					// Write check data
					using (var companyModel = new CompanyModel(connection))
					{
						// The stub setup for series "PUR" supplies the non-negotiable word passed
						// with each PDF copy. Without a setup row, empty text is sent.
						var stubSetup = companyModel.MeCheckStubSetups
							.Where(ss => ss.CheckbookId == this.CheckAudit.CheckbookId && ss.MeCheckbookSeries == "PUR")
							.FirstOrDefault();

						foreach (var header in CheckAuditHeaders)
						{
							// BeginCheck opens this queue and CheckId in the engine before the
							// check's fields are sent.
							PrintEngine.BeginCheck((int)this.CheckAudit.QueueId, header.CheckId);

							// Write currency value
							if (!currencyHasBeenSet)
							{
								// The amount format is sent once, before the first check, from the
								// functional currency setup. The per-check currency detail rows
								// are not used here.
								if (multiCurrencySetup != null)
								{
									PrintEngine.SendAmountFormat(
										multiCurrencySetup.CurrencySetup.CurrencySymbol,
										multiCurrencySetup.CurrencySetup.CurrencySymbolPlacement == CurrencySymbolPlacement.Before,
										multiCurrencySetup.CurrencySetup.IncludeSpace,
										multiCurrencySetup.CurrencySetup.DecimalPlacesCurrency.GetDecimalPlacesCurrencyValue(),
										multiCurrencySetup.CurrencySetup.DecimalSymbol.GetDecimalSymbolValue(),
										multiCurrencySetup.CurrencySetup.ThousandsSymbol.GetThousandsSymbolValue(),
										multiCurrencySetup.CurrencySetup.NegativeSymbol.GetNegativeSymbolValue(),
										multiCurrencySetup.CurrencySetup.NegativeSymbolPlacement == NegativeSymbolPlacement.Before,
										multiCurrencySetup.CurrencySetup.NegativeSymbolAmountPlacement == NegativeSymbolAmountPlacement.Inside);
								}
								currencyHasBeenSet = true;
							}

							category = string.Empty;
							// Only this header's detail rows are sent, in sequence order, and the
							// category tracking restarts for each check.
							foreach (var field in CheckAuditDetails.Where(cad => cad.CheckId == header.CheckId).OrderBy(d => d.SequenceNumber))
							{
								if (field.CategoryName != category)
								{
									category = field.CategoryName;
									PrintEngine.SendCategory(category);
								}

								if (field.FieldValue == "USINGDATEFIELD")
								{
									PrintEngine.SendFieldDateValue(field.MeFieldName, field.Date.Month.ToString(), field.Date.Day.ToString(), field.Date.Year.ToString());
								}
								else
								{
									PrintEngine.SendFieldValue(field.MeFieldName, field.FieldValue);
								}
							}

							// Output the PDF, bail if we cannot figure out a file name
							if (!this.GetPdfFileName(DocumentType.Check, header.PaymentNumber, out string pdfFolder, out string pdfFileName))
							{
								// A missing payment document stops the whole print. The exception
								// is turned into the message and false.
								throw new Exception("Could not get file name for payment");
							}

							string pdfFullPath = pdfPath + pdfFolder;
							if (!Directory.Exists(pdfFullPath))
							{
								Directory.CreateDirectory(pdfFullPath);
							}

							// PrintCopyToPDF receives attachment slots 1 and 2, the check and
							// overflow stubs. A false return leaves pdfPrinted unchanged, and
							// printing goes on.
							if (PrintEngine.PrintCopyToPDF(
								(int)this.CheckAudit.QueueId,
								header.CheckId,
								"PAYABLES",
								pdfFullPath,
								pdfFileName,
								this.CheckAudit.MeAttachmentIds_1,
								this.CheckAudit.MeAttachmentIds_2,
								stubSetup?.MeNonNegotiableWord ?? string.Empty
							))
							{
								pdfPrinted = true;
							}
						}
					}

					// PrintQueue runs only after at least one check reached PDF. Otherwise false
					// is returned with an empty message.
					if (pdfPrinted)
					{
						return this.PrintEngine.PrintQueue((int)this.CheckAudit.QueueId);
					};
					return false;

					#endregion
				}
			}
			catch (Exception ex)
			{
				exceptionMessage = ex.GetMessageRecursively() + Environment.NewLine + ex.StackTrace;
				return false;
			}
		}
		#endregion

		#region Payables Transaction Entry
		/// <summary>
		/// Convenience overload that opens its own connection and disposes of it after the update.
		/// </summary>
		public static bool MoveTransactionTaskApprovers(string connectionString, string paymentNumber, string toBatchNumber)
		{
			using (var connection = ConnectionFactory.GetConnection(connectionString))
			{
				return MicrAuditLog.MoveTransactionTaskApprovers(connection, paymentNumber, toBatchNumber);
			}
		}

		public static bool MoveTransactionTaskApprovers(SqlConnection sqlConnection, string paymentNumber, string toBatchNumber)
		{
			// Both approval history tables are updated by payment number alone, so every row of
			// that payment takes the new batch number. A failed update returns false, but a
			// failure to open the connection still throws.
			bool retVal = true;

			if (sqlConnection.State != ConnectionState.Open) sqlConnection.Open();

			var commandText = @"
				UPDATE meThresholdAppvlHist    SET BACHNUMB = @IN_NewBatchNumber WHERE PMNTNMBR = @IN_PaymentNumber
				UPDATE meThresholdAppvlHistDtl SET BACHNUMB = @IN_NewBatchNumber WHERE PMNTNMBR = @IN_PaymentNumber
				";

			using (var command = sqlConnection.CreateCommand())
			{
				command.CommandText = commandText;
				command.Parameters.AddWithValue("@IN_NewBatchNumber", toBatchNumber);
				command.Parameters.AddWithValue("@IN_PaymentNumber", paymentNumber);

				// The update is launched asynchronously and then ended, which waits for it, so a failure
				// reaches the catch below before the command is disposed.

				try
				{
					var asyncResult = command.BeginExecuteNonQuery();
					command.EndExecuteNonQuery(asyncResult);
				}
				catch (Exception)
				{
					retVal = false;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Retrieves the approvers who approved the specified payment
		/// </summary>
		/// <param name="paymentNumber"></param>
		/// <param name="approver1"></param>
		/// <param name="approver2"></param>
		/// <param name="connectionString"></param>
		/// <returns>True if any approvers found, False if there were no approvers found</returns>
		public static bool GetPaymentApprovers(string connectionString, string paymentNumber, out string approver1, out string approver2)
		{
			using (var connection = ConnectionFactory.GetConnection(connectionString))
			{
				return GetPaymentApprovers(connection, paymentNumber, out approver1, out approver2);
			}
		}

		/// <summary>
		/// Retrieves the approvers who approved the specified payment
		/// </summary>
		/// <param name="paymentNumber"></param>
		/// <param name="approver1"></param>
		/// <param name="approver2"></param>
		/// <param name="sqlConnection"></param>
		/// <returns>True if any approvers found, False if there were no approvers found</returns> 
		public static bool GetPaymentApprovers(SqlConnection sqlConnection, string paymentNumber, out string approver1, out string approver2)
		{
			// Payment-level approvers are read first; rows with INDEX1 1 and 2 fill approver 1 and
			// 2, and the last matching row wins. If there are none, batch-level approvers come
			// from the history batch record joined to its payment headers. Returns true when
			// either is non-blank.
			approver1 = string.Empty;
			approver2 = string.Empty;

			if (sqlConnection.State != ConnectionState.Open) sqlConnection.Open();

			// The fallback matches a batch record whose header row has this payment number, or a
			// batch record that carries the payment number itself and has no matching header.
			var commandText = @"DECLARE @APPR1 NVARCHAR(30),
					@APPR2 NVARCHAR(30)

				-- Task-Based Security, Payment-Level Approvers distilled to Batch-Level information
				SELECT @APPR1 = CASE INDEX1 WHEN 1 THEN RTRIM(USERID) ELSE @APPR1 END,
					@APPR2 = CASE INDEX1 WHEN 2 THEN RTRIM(USERID) ELSE @APPR2 END
				FROM meThresholdAppvlHistDtl
				WHERE PMNTNMBR = @IN_PaymentNumber

				IF (@@ROWCOUNT < 1)
				BEGIN
					-- User ID Security, Batch-Level Approvers.
					SELECT @APPR1 = RTRIM(MEUSERID1),
						@APPR2 = RTRIM(MEUSERID2)
					FROM ME240459 a
					LEFT JOIN ME240461 b
						ON a.Queue_ID = b.Queue_ID
							AND a.CHEKBKID = b.CHEKBKID
							AND a.BACHNUMB = b.BACHNUMB
							AND a.USERID = b.USERID
							AND a.INDXLONG = b.INDXLONG
					WHERE (a.PMNTNMBR = @IN_PaymentNumber AND b.PMNTNMBR IS NULL)
						OR b.PMNTNMBR = @IN_PaymentNumber
				END

				SELECT ISNULL(@APPR1, '') Approver1,
					ISNULL(@APPR2, '') Approver2";
			using (var command = sqlConnection.CreateCommand())
			{
				command.CommandText = commandText;
				command.Parameters.AddWithValue("@IN_PaymentNumber", paymentNumber);

				using (SqlDataReader reader = command.ExecuteReader())
				{
					// The final SELECT always returns one row, with empty strings in place of
					// nulls.
					if (reader.Read())
					{
						approver1 = reader["Approver1"].ToString();
						approver2 = reader["Approver2"].ToString();
					}
				}
			}

			return !(approver1.IsNullOrWhiteSpace() && approver2.IsNullOrWhiteSpace());
		}

		/// <summary>
		/// Retrieves the approvers who approved a specific batch
		/// </summary>
		/// <param name="sqlConnection"></param>
		/// <param name="batchNumber"></param>
		/// <param name="batchIndex"></param>
		/// <param name="userID"></param>
		/// <param name="approver1"></param>
		/// <param name="approver2"></param>
		/// <param name="returnAll"><b>True:</b> Return All Payment approver Ids instead of marking them as '(See Detail)'. Also do not consider userID (Ignored)</param>
		/// <param name="batchSource"></param>
		/// <returns>True if any approvers found, False if there were no approvers found</returns>
		public static bool GetBatchApprovers(SqlConnection sqlConnection, string batchNumber, int batchIndex, string userID, bool returnAll, out string approver1, out string approver2, string batchSource = "XPM_Cchecks")
		{
			// Approvers build up with a leading space: distinct first approvers U1 and U2 give "
			// U1 U2" with count 2, which becomes "(See Detail)" unless returnAll is set. A single
			// approver gives " U1", space included. An empty userID matches any user in the
			// fallback.
			approver1 = string.Empty;
			approver2 = string.Empty;

			if (sqlConnection.State != ConnectionState.Open) sqlConnection.Open();

			//==========================================================
			// Get batch Approver1 and Approver2
			//
			// Condition A: Multiple Payment approval. Return (See Detail)
			//              when there are multiple Payment approvers for a given
			//              Batch approver.
			//
			// Condition B: @IN_ReturnAll = 1. Return all Payment approvers
			//              where there are multiple Payment approvers for a
			//              given Batch approver.
			//
			// Condition C: A single batch approver
			//
			var commandText = @"DECLARE @Approver1 NVARCHAR(30) = '',
					@Approver2 NVARCHAR(30) = '',
					@Approver1Count INT = 0,
					@Approver2Count INT = 0
				-- Task-Based Security, Payment-Level Approvers distilled for Batch-Level information

				DECLARE @ApprList TABLE (
					Approver NVARCHAR(30),
					INDEX1 SMALLINT
					)

				INSERT INTO @ApprList -- Full list of all Payment approvers for the given batch.
				SELECT DISTINCT RTRIM(a.USERID) USERID,
					INDEX1
				FROM meThresholdAppvlHistDtl a WITH (NOLOCK)
				INNER JOIN ME240461 b WITH (NOLOCK)
					ON a.BACHNUMB = b.BACHNUMB
						AND a.PMNTNMBR = b.PMNTNMBR
				WHERE b.BACHNUMB = @IN_BatchNumber
					AND b.INDXLONG = @IN_BatchIndex

				IF (@@ROWCOUNT > 0)
				BEGIN
					SELECT @Approver1 = CASE INDEX1 WHEN 1 THEN @Approver1 + ' ' + a.Approver ELSE @Approver1 END,
						@Approver2 = CASE INDEX1 WHEN 2 THEN @Approver2 + ' ' + a.Approver ELSE @Approver2 END,
						@Approver1Count = @Approver1Count + CASE INDEX1 WHEN 1 THEN 1 ELSE 0 END,
						@Approver2Count = @Approver2Count + CASE INDEX1 WHEN 2 THEN 1 ELSE 0 END
					FROM @ApprList a
	
					SELECT @Approver1 = CASE WHEN @Approver1Count > 1 AND @IN_ReturnAll = 0 THEN '(See Detail)' ELSE @Approver1 END,
						@Approver2 = CASE WHEN @Approver2Count > 1 AND @IN_ReturnAll = 0 THEN '(See Detail)' ELSE @Approver2 END
				END
				ELSE
				BEGIN
					-- User ID Security, Batch-Level Approvers.
					SELECT @Approver1 = RTRIM(MEUSERID1),
						@Approver2 = RTRIM(MEUSERID2)
					FROM ME240459  WITH (NOLOCK) -- ME_CheckAudit_HIST
					WHERE BACHNUMB = @IN_BatchNumber
						AND INDXLONG = @IN_BatchIndex
						AND (@IN_UserID = '' OR USERID = @IN_UserID)
				END

				SELECT ISNULL(@Approver1, '') AS Approver1, ISNULL(@Approver2, '') AS Approver2";

			using (var command = sqlConnection.CreateCommand())
			{
				command.CommandText = commandText;
				command.Parameters.AddWithValue("@IN_BatchNumber", batchNumber);
				command.Parameters.AddWithValue("@IN_BatchIndex", batchIndex);
				command.Parameters.AddWithValue("@IN_UserID", userID);
				// The bool reaches SQL as a bit, which the query compares with 0.
				command.Parameters.AddWithValue("@IN_ReturnAll", returnAll);

				using (SqlDataReader reader = command.ExecuteReader())
				{
					if(reader.Read())
					{
						approver1 = reader["Approver1"].ToString();
						approver2 = reader["Approver2"].ToString(); 
					}
				}
			}

			return !(approver1.IsNullOrWhiteSpace() && approver2.IsNullOrWhiteSpace());
		}

		/// <summary>
		/// Retrieves the approvers who approved a specific batch
		/// </summary>
		/// <param name="batchNumber"></param>
		/// <param name="approver1"></param>
		/// <param name="approver2"></param>
		/// <param name="connectionString"></param>
		/// <returns>True if any approvers found, False if there were no approvers found</returns>
		public static bool GetBatchApprovers(string connectionString, string batchNumber, int batchIndex, string userID, bool returnAll, out string approver1, out string approver2, string batchSource = "XPM_Cchecks")
		{
			// Convenience overload that opens its own connection and passes every argument through
			// unchanged.
			using (var connection = ConnectionFactory.GetConnection(connectionString))
			{
				return GetBatchApprovers(connection, batchNumber, batchIndex, userID, returnAll, out approver1, out approver2, batchSource);
			}
		}

		/// <summary>
		/// Exports Batch and Payment finished logs to an xlsx file
		/// </summary>
		/// <param name="connectionString">Connection string</param>
		/// <param name="destinationFileName">Destination file</param>
		/// <param name="fromCheckbookId"></param>
		/// <param name="toCheckbookId"></param>
		/// <param name="fromBatchNumber"></param>
		/// <param name="toBatchNumber"></param>
		/// <param name="fromPostingDate"></param>
		/// <param name="toPostingDate"></param>
		/// <returns></returns>
		public static bool ExportAuditLogsToExcel(string connectionString, string destinationFileName,
			string fromCheckbookId = null, string toCheckbookId = null,
			string fromBatchNumber = null, string toBatchNumber = null,
			DateTime? fromPostingDate = null, DateTime? toPostingDate = null)
		{
			// Clean up destination file if necessary
			if (Path.GetExtension(destinationFileName) != ".xlsx") { destinationFileName += ".xlsx"; }
			// A name without ".xlsx" gets it appended, so "log" becomes "log.xlsx". An existing
			// file of that name is deleted, so the package starts empty.
			if (File.Exists(destinationFileName)) { File.Delete(destinationFileName); }

			// Create output file object
			using (var outputFile = new ExcelPackage(new FileInfo(destinationFileName)))
			{
				// Get SQL parameters
				var parameters = new List<KeyValuePair<string, object>>();

				// Check Books
				if (!fromCheckbookId.IsNullOrWhiteSpace()) { parameters.Add(new KeyValuePair<string, object>("FromCheckbookId", fromCheckbookId.ToSqlString())); }
				// A parameter is added only for a non-blank bound. The export SQL adds the
				// matching condition only when the parameter is present.
				if (!toCheckbookId.IsNullOrWhiteSpace()) { parameters.Add(new KeyValuePair<string, object>("ToCheckbookId", toCheckbookId.ToSqlString())); }

				// Batches
				if (!fromBatchNumber.IsNullOrWhiteSpace()) { parameters.Add(new KeyValuePair<string, object>("FromBatchNumber", fromBatchNumber.ToSqlString())); }
				if (!toBatchNumber.IsNullOrWhiteSpace()) { parameters.Add(new KeyValuePair<string, object>("ToBatchNumber", toBatchNumber.ToSqlString())); }

				// Posting Dates
				if (fromPostingDate != null && (fromPostingDate ?? DateTime.Today).Year > 1900) { parameters.Add(new KeyValuePair<string, object>("FromPostingDate", fromPostingDate ?? DateTime.Today)); }
				// A posting date in 1900 or earlier counts as no filter, as does null.
				if (toPostingDate != null && (toPostingDate ?? DateTime.Today).Year > 1900) { parameters.Add(new KeyValuePair<string, object>("ToPostingDate", toPostingDate ?? DateTime.Today)); }

				// Create SQL Client Connection String That Enables MARS
				var csBuilder = new SqlConnectionStringBuilder(connectionString);
				// Multiple active result sets let the approver lookups run on the same connection
				// while the export reader is still open.
				csBuilder.MultipleActiveResultSets = true;

				// Write out batch columns
				using (var conn = ConnectionFactory.GetConnection(csBuilder.ConnectionString))
				{
					conn.Open();
					// With no matching batch rows, false is returned before the payment sheet is
					// built and before Save.
					if (!ExportBatchLogToExcel(conn, outputFile, parameters)) { return false; }
					ExportPaymentLogToExcel(conn, outputFile, parameters);
					conn.Close();
				}
				outputFile.Save();

				return true;
			}
		}

		/// <summary>
		/// Export the batch/packet level logs to an sheet
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="outputFile"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public static bool ExportBatchLogToExcel(SqlConnection connection, ExcelPackage outputFile, IEnumerable<KeyValuePair<string, object>> parameters)
		{
			// Each filter is appended only when its parameter exists, which keeps the SQL text and
			// the added parameters in step. Bounds are inclusive: string comparison for checkbooks
			// and batches, date comparison for posting dates.
			var selectSql = @"SELECT RTRIM(a.CHEKBKID) AS CheckbookId,
					RTRIM(a.BACHNUMB) AS BatchNumber,
					a.POSTEDDT AS PostingDate,
					a.CREATDDT + a.TIME1 AS PrintedDateTime,
					RTRIM(a.CRUSRID) AS PrintedBy,
					RTRIM(MEUSERID1) AS Approver1,
					RTRIM(MEUSERID2) AS Approver2,
					a.CHKCOUNT AS CheckCount,
					b.VoidCount,
					b.CheckAmount,
					a.INDXLONG AS BatchIndex
				FROM ME240459 a WITH (NOLOCK) --ME_CheckAudit_HIST
				LEFT JOIN(
					SELECT Queue_ID,
						CHEKBKID AS CheckbookId,
						BACHNUMB AS BatchNumber,
						USERID AS UserId,
						INDXLONG AS IndexLong,
						SUM(CHEKAMNT) AS CheckAmount,
						SUM(ME_Voided) AS VoidCount
					FROM ME240461 WITH (NOLOCK)
					GROUP BY Queue_ID,
						CHEKBKID,
						BACHNUMB,
						USERID,
						INDXLONG
					) b --ME_CheckAuditHDR_HIST
				   ON b.Queue_ID = a.Queue_ID
						AND b.CheckbookId = a.CHEKBKID
						AND b.BatchNumber = a.BACHNUMB
						AND b.UserId = a.USERID
						AND b.IndexLong = a.INDXLONG
				WHERE 1 = 1
					" + (parameters.Any(p => p.Key == "FromCheckbookId") ? " AND a.CHEKBKID >= @FromCheckbookId " : "") + @"
					" + (parameters.Any(p => p.Key == "ToCheckbookId") ? " AND a.CHEKBKID <= @ToCheckbookId " : "") + @"
					" + (parameters.Any(p => p.Key == "FromBatchNumber") ? " AND a.BACHNUMB >= @FromBatchNumber " : "") + @"
					" + (parameters.Any(p => p.Key == "ToBatchNumber") ? " AND a.BACHNUMB <= @ToBatchNumber " : "") + @"
					" + (parameters.Any(p => p.Key == "FromPostingDate") ? " AND a.POSTEDDT >= @FromPostingDate " : "") + @"
					" + (parameters.Any(p => p.Key == "ToPostingDate") ? " AND a.POSTEDDT <= @ToPostingDate " : "");
			// Headers must match the SELECT columns in order and count, because cells are filled
			// by position. Approver 1 and 2 must stay in columns F and G for the approver lookup.
			var headers = new string[] { "Checkbook Id", "Batch Id", "Posting Date", "Printed Date/Time", "Printed By", "Approver 1", "Approver 2", "Check Count", "Void Count", "Batch Total", "Batch Index" };

			var outputSheet = InitialiseSheet(outputFile, "Batch Audit Log", headers);
			return ExportAuditLogQueryToSheet(connection, outputSheet, selectSql, parameters, headers, true);
		}

		/// <summary>
		/// Export the transaction/payment level logs to a sheet
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="outputFile"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public static bool ExportPaymentLogToExcel(SqlConnection connection, ExcelPackage outputFile, IEnumerable<KeyValuePair<string, object>> parameters)
		{
			// The left join keeps a batch with no payment headers as a single row whose payment
			// columns are null.
			var selectSql = @"SELECT RTRIM(a.CHEKBKID) AS CheckbookId,
						RTRIM(a.BACHNUMB) AS BatchNumber,
						RTRIM(b.PMNTNMBR) AS PaymentNumber,
						RTRIM(b.DOCNUMBR) AS CheckNumber,
						RTRIM(b.VENDORID) AS Payee,
						RTRIM(MEUSERID1) AS Approver1,
						RTRIM(MEUSERID2) AS Approver2,
						b.DOCDATE AS DocumentDate,
						CASE b.ME_Voided WHEN 1 THEN 'Yes' ELSE 'No' END AS Voided,
						b.CHEKAMNT AS CheckAmount
					FROM ME240459 a WITH (NOLOCK) --ME_CheckAudit_HIST
					LEFT JOIN ME240461 b WITH (NOLOCK)
						ON  b.Queue_ID = a.Queue_ID
							AND b.CHEKBKID = a.CHEKBKID
							AND b.BACHNUMB = a.BACHNUMB
							AND b.UserId = a.USERID
							AND b.INDXLONG = a.INDXLONG
					WHERE 1 = 1
					" + (parameters.Any(p => p.Key == "FromCheckbookId") ? " AND a.CHEKBKID >= @FromCheckbookId " : "") + @"
					" + (parameters.Any(p => p.Key == "ToCheckbookId") ? " AND a.CHEKBKID <= @ToCheckbookId " : "") + @"
					" + (parameters.Any(p => p.Key == "FromBatchNumber") ? " AND a.BACHNUMB >= @FromBatchNumber " : "") + @"
					" + (parameters.Any(p => p.Key == "ToBatchNumber") ? " AND a.BACHNUMB <= @ToBatchNumber " : "") + @"
					" + (parameters.Any(p => p.Key == "FromPostingDate") ? " AND a.POSTEDDT >= @FromPostingDate " : "") + @"
					" + (parameters.Any(p => p.Key == "ToPostingDate") ? " AND a.POSTEDDT <= @ToPostingDate " : "");
			// As with the batch sheet, Approver 1 and 2 must stay sixth and seventh so they land
			// in columns F and G.
			var headers = new string[] { "Checkbook Id", "Batch Id", "Payment Number", "Check Number", "Payee", "Approver 1", "Approver 2", "Document Date", "Voided", "Check Amount" };

			var outputSheet = InitialiseSheet(outputFile, "Payment Audit Log", headers);
			return ExportAuditLogQueryToSheet(connection, outputSheet, selectSql, parameters, headers, false);
		}

		/// <summary>
		/// Exports the selected rows from either the COMPANY.ME_CheckAudit_HIST or COMPANY.ME_CheckAuditHDR_HIST based on the provided sql
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="outputSheet"></param>
		/// <param name="sql"></param>
		/// <returns>True if any rows were found</returns>
		private static bool ExportAuditLogQueryToSheet(SqlConnection connection, ExcelWorksheet outputSheet, string sql, IEnumerable<KeyValuePair<string, object>> parameters, IList<string> columns, bool batchExport)
		{
			using (var command = connection.CreateCommand())
			{
				command.CommandText = sql;
				foreach (var parameter in parameters)
				{
					command.Parameters.AddWithValue("@" + parameter.Key, parameter.Value);
				}

				// Row 1 holds the headers. row is incremented before writing, so data starts at
				// row 2, and row stays 1 when nothing was read.
				int row = 1;

				using (var results = command.ExecuteReader())
				{
					while (results.Read())
					{
						row++;
						for (int i = 0; i < columns.Count(); i++)
						{
							outputSheet.Cells[row, i + 1].Value = results[i];

							// Any header containing "Date" gets the mm-dd-yy format, including
							// "Printed Date/Time".
							if (columns[i].Contains("Date"))
							{
								outputSheet.Cells[row, i + 1].Style.Numberformat.Format = "mm-dd-yy";
							}
						}

						// Check if we need to load approver information
						if (outputSheet.Cells["F" + row].Value.ToString() == string.Empty)
						{
							// An empty Approver 1 cell, including a database null, which prints as
							// empty text, triggers a lookup that overwrites both approver cells.
							// Batch rows ask for every approver rather than "(See Detail)".
							string approver1, approver2;
							if (batchExport)
							{
								GetBatchApprovers(connection, results["BatchNumber"].ToString(), (int)results["BatchIndex"], "", true, out approver1, out approver2);
							}
							else
							{
								GetPaymentApprovers(connection, results["PaymentNumber"].ToString(), out approver1, out approver2);
							}
							outputSheet.Cells["F" + row].Value = approver1;
							outputSheet.Cells["G" + row].Value = approver2;
						}
					}

					results.Close();
				}

				// True only when at least one data row was written.
				return (row != 1);
			}
		}

		/// <summary>
		/// Initializes a sheet for writing log data to
		/// </summary>
		/// <param name="outputFile">The excel package we are working on</param>
		/// <param name="title">The sheet name</param>
		/// <param name="columnHeaders">Column headers of the sheet</param>
		private static ExcelWorksheet InitialiseSheet(ExcelPackage outputFile, string title, IList<string> columnHeaders)
		{
			var outputSheet = outputFile.Workbook.Worksheets.Add(title);
			if (columnHeaders.Count > 0)
			{
				for (int i = 0; i < columnHeaders.Count(); i++)
				{
					outputSheet.Cells[1, i + 1].Value = columnHeaders[i];
				}
				// The bold range ends at 'A' plus the header count minus one: 11 headers give
				// "A1:K1", and 10 give "A1:J1".
				outputSheet.Cells[string.Format("A1:{0}1", (char)(0x41 + columnHeaders.Count - 1))].Style.Font.Bold = true;
			}
			return outputSheet;
		}


		#endregion

		#region IDisposable Support

		/// <summary>
		/// Releases nothing, not even the print engine. Connections are opened and closed inside
		/// each method.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion
	}

}
