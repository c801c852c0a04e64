/*
 * Holds the server's configuration as one shared instance, stored as XML in server.xml under the
 * common application data folder. A property setter raises OnChange only when the value really
 * changes, and the listener attached to Instance in the static constructor turns each such change
 * into an immediate Save, except while Load is running. Load reads the file into a separate
 * object, fills unset values with defaults, copies them onto this instance, then resolves the
 * license key from the file or from license files on disk. It writes the file back only when
 * something changed. Load uses the license helper only if SetLicenseProvider was called first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Server
{
	[CLSCompliant(false)]
	public class ServerSettings : ModelBase<ServerSettings> {
		public const int ServerHostTimeout = 30;

		/// <summary>
		/// The single settings object the server uses; the static constructor creates it and
		/// attaches the auto-save listener to it.
		/// </summary>
		public static readonly ServerSettings Instance;
		static readonly XmlSerializer serializer;
		static readonly XmlSerializerNamespaces noNamespaces;
		static readonly ModelChangeListener<ServerSettings> instanceListener;

		/// <summary>
		/// Folders that CheckPaidLicense scans, in this order; null or empty entries are skipped.
		/// </summary>
		string[] paidLicensePath = new string[] { ProductPaths.CommonAppDataFolder, ProductPaths.ProgramFilesAppFolder };
		ILicenseHelper licenseHelper;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ServerSettings() : base() { }

		/// <summary>
		/// Like most settings below, Url raises OnChange only on a real change, so assigning the
		/// same value neither marks the settings dirty nor causes a save.
		/// </summary>
		string url;
		public string Url {
			get { return url; }
			set {
				if(url != value) {
					url = value;
					OnChange();
				}
			}
		}

		string sqliteDatabase;
		[XmlElement("Database")]
		public string SQLiteDatabase {
			get { return sqliteDatabase; }
			set {
				if(sqliteDatabase != value) {
					sqliteDatabase = value;
					OnChange();
				}
			}
		}

		string connectionString;
		public string ConnectionString {
			get { return connectionString; }
			set {
				if(connectionString != value) {
					connectionString = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// Not written back to the file, because ShouldSerializeConnectingString returns false, but
		/// still read from it; Load moves a non-empty value into ConnectionString and then rewrites
		/// the file, which drops it.
		/// </summary>
		string connectingString;
		public string ConnectingString {
			get { return connectingString; }
			set { connectingString = value; }
		}

		public bool ShouldSerializeConnectingString() {
			return false;
		}

		string mailFromAddress;
		public string MailFromAddress {
			get { return mailFromAddress; }
			set {
				if(mailFromAddress != value) {
					mailFromAddress = value;
					OnChange();
				}
			}
		}

		string mailServer;
		public string MailServer {
			get { return mailServer; }
			set {
				if(mailServer != value) {
					mailServer = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// int.MinValue marks the port as unset until SetDefaults replaces it with 25; MailTimeout
		/// and MailLoggingLevel use the same marker.
		/// </summary>
		int mailPort = int.MinValue;
		public int MailPort {
			get { return mailPort; }
			set {
				if(mailPort != value) {
					mailPort = value;
					OnChange();
				}
			}
		}

		int mailTimeout = int.MinValue;
		public int MailTimeout {
			get { return mailTimeout; }
			set {
				if(mailTimeout != value) {
					mailTimeout = value;
					OnChange();
				}
			}
		}

		bool mailEnableSSL;
		public bool MailEnableSSL {
			get { return mailEnableSSL; }
			set {
				if(mailEnableSSL != value) {
					mailEnableSSL = value;
					OnChange();
				}
			}
		}

		/// <summary>
		/// null means never set. The getter treats null as true, and the setter raises OnChange on
		/// the first assignment even when the value is true, so SetDefaults reports that default as
		/// a change.
		/// </summary>
		bool? mailValidateSSLCertificate = null;
		public bool MailValidateSSLCertificate {
			get { return !mailValidateSSLCertificate.HasValue || mailValidateSSLCertificate.Value; }
			set {
				if(mailValidateSSLCertificate != value || !mailValidateSSLCertificate.HasValue) {
					mailValidateSSLCertificate = value;
					OnChange();
				}
			}
		}

		string mailUsername;
		public string MailUsername {
			get { return mailUsername; }
			set {
				if(mailUsername != value) {
					mailUsername = value;
					OnChange();
				}
			}
		}

		string mailPassword;
		public string MailPassword {
			get { return mailPassword; }
			set {
				if(mailPassword != value) {
					mailPassword = value;
					OnChange();
				}
			}
		}

		int mailLoggingLevel = int.MinValue;
		public int MailLoggingLevel {
			get { return mailLoggingLevel; }
			set {
				if(mailLoggingLevel != value) {
					mailLoggingLevel = value;
					OnChange();
				}
			}
		}

		int routingFilterLevel = 1;
		/// <summary>
		/// XmlSerializer omits this element while the value equals the DefaultValue, so the file
		/// only holds values that differ from 1.
		/// </summary>
		[DefaultValue(1)]
		public int RoutingFilterLevel {
			get { return routingFilterLevel; }
			set {
				if(routingFilterLevel != value) {
					routingFilterLevel = value;
					OnChange();
				}
			}
		}

		int commandTimeout = 60;
		[DefaultValue(60)]
		public int CommandTimeout {
			get { return commandTimeout; }
			set {
				if(commandTimeout != value) {
					commandTimeout = value;
					OnChange();
				}
			}
		}

		string licenseKey;
		public string LicenseKey {
			get { return licenseKey; }
			set {
				if(licenseKey != value) {
					licenseKey = value;
					OnChange();
				}
			}
		}

		string ConfigPath {
			get { return Path.Combine(ProductPaths.CommonAppDataFolder, "server.xml"); }
		}

		/// <summary>
		/// The handler writes to Instance rather than to this object, so each paid-license change
		/// lands in the shared settings and, outside Load, is saved at once.
		/// </summary>
		public void SetLicenseProvider(ILicenseHelper licenseHelper) {
			this.licenseHelper = licenseHelper;
			this.licenseHelper.PaidLicenseChanged += (sender, e) => {
				Instance.LicenseKey = LicenseToString(this.licenseHelper.PaidLicense);
			};
		}

		/// <summary>
		/// True only while Load runs, so that the many setter calls during loading do not each
		/// trigger a Save; the finally block clears it even when loading throws.
		/// </summary>
		bool listening;
		public void Load() {
			listening = true;
			try {
				ServerSettings value = null;
				try {
					// Deserializing creates a new object that has no auto-save listener, so its
					// own defaults and fixes cause no writes.
					using(FileStream reader = new FileStream(ConfigPath, FileMode.Open))
						value = (ServerSettings)serializer.Deserialize(new XmlTextReader(reader));
				}
				catch(FileNotFoundException) { } // a missing file gets the defaults
				catch(DirectoryNotFoundException) { }

				LicenseInfo license = null;
				string oldLicenseKey = null;

				bool hasChanges = false;
				if(value != null) {
					oldLicenseKey = value.LicenseKey;
					// Defaults are applied to the loaded copy before Assign, so that values
					// missing from the file mark the file for rewriting.
					hasChanges = value.SetDefaults();
					if(!string.IsNullOrEmpty(value.ConnectingString)) {
						value.ConnectionString = value.ConnectingString;
						hasChanges = true;
					}

					// Assign does not copy LicenseKey, which is resolved separately below.
					Assign(value);

					license = LicenseInfo.Parse(value.LicenseKey, GetType().Assembly);
				}
				else {
					// No readable file: this object gets the defaults, and hasChanges forces a
					// Save that creates the file.
					SetDefaults();
					hasChanges = true;
				}

				// When the file has no usable key, or there is no file, the best license file on
				// disk is used.
				if(license == null)
					license = CheckPaidLicense();
				if(licenseHelper != null && license != null && !licenseHelper.Verify(license))
					license = null;
				// The key is stored in its normalized text form; if that form differs from what
				// the file held, the file is rewritten.
				LicenseKey = LicenseToString(license);
				if(LicenseKey != oldLicenseKey)
					hasChanges = true;
				if(licenseHelper != null)
					licenseHelper.PaidLicense = license;
				if(hasChanges)
					Save();
			}
			finally {
				listening = false;
			}
		}

		/// <summary>
		/// Copies every persisted setting except LicenseKey, which Load sets itself, and
		/// ConnectingString, which is never kept.
		/// </summary>
		protected override void AssignInternal(ServerSettings obj) {
			Url = obj.Url;
			ConnectionString = obj.ConnectionString;
			SQLiteDatabase = obj.SQLiteDatabase;
			MailFromAddress = obj.MailFromAddress;
			MailServer = obj.MailServer;
			MailPort = obj.MailPort;
			MailTimeout = obj.MailTimeout;
			MailEnableSSL = obj.MailEnableSSL;
			MailValidateSSLCertificate = obj.MailValidateSSLCertificate;
			MailUsername = obj.MailUsername;
			MailPassword = obj.MailPassword;
			MailLoggingLevel = obj.MailLoggingLevel;
			RoutingFilterLevel = obj.RoutingFilterLevel;
			CommandTimeout = obj.CommandTimeout;
		}

		/// <summary>
		/// Trims each non-empty line of the license text and puts each line on its own line
		/// indented by four spaces, then ends with a line break and two spaces. For the text
		/// "A\r\nB" the result is newline, four spaces, A, newline, four spaces, B, newline, two
		/// spaces. A null license gives newline, four spaces, newline, two spaces.
		/// </summary>
		static string LicenseToString(LicenseInfo license) {
			string indent = Environment.NewLine + new string(' ', 4);
			string str = string.Empty;
			if(license != null)
				str = license.ToString() ?? string.Empty;
			string[] lines = str.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			if(lines.Length > 0) {
				for(int i = 0; i < lines.Length; i++)
					lines[i] = lines[i].Trim();
				str = string.Join(indent, lines);
			}
			else
				str = string.Empty;
			str = indent + str + indent.Substring(0, indent.Length - 2);
			return str;
		}

		/// <summary>
		/// Fills each unset value and returns true if any setter raised OnChange, which the
		/// temporary listener records; the using block detaches that listener again.
		/// </summary>
		bool SetDefaults() {
			bool changed = false;

			using(new ModelChangeListener<ServerSettings>(this, () => changed = true)) {
				if(string.IsNullOrEmpty(Url))
					Url = string.Format("http://localhost:{0}/review_assistant/", ProductPaths.DefaultPort);

				// Creating the folder here lets a later Save write server.xml, since
				// File.WriteAllText fails when the folder is missing.
				if(!PathHelper.DirectoryExists(ProductPaths.CommonAppDataFolder))
					Directory.CreateDirectory(ProductPaths.CommonAppDataFolder);
				if(MailFromAddress == null)
					MailFromAddress = string.Empty;
				if(MailServer == null)
					MailServer = string.Empty;
				if(MailPort == int.MinValue)
					MailPort = 25;
				if(MailTimeout == int.MinValue)
					MailTimeout = 100;
				if(MailUsername == null)
					MailUsername = string.Empty;
				if(MailPassword == null)
					MailPassword = string.Empty;
				if(MailLoggingLevel == int.MinValue)
					MailLoggingLevel = 1;
				if(!mailValidateSSLCertificate.HasValue)
					MailValidateSSLCertificate = true;
				if(LicenseKey == null)
					LicenseKey = LicenseToString(null);
			}

			return changed;
		}

		/// <summary>
		/// Reads every Server*.lic file in the listed folders and silently skips files that fail to
		/// load. It returns the license with the largest DaysBeforeExpired, or null when none
		/// loads. Because the comparison is strict, the first license found wins a tie.
		/// </summary>
		LicenseInfo CheckPaidLicense() {
			List<LicenseInfo> licences = new List<LicenseInfo>();
			foreach(string path in paidLicensePath) {
				if(!string.IsNullOrEmpty(path)) {
					DirectoryInfo d = new DirectoryInfo(path);
					if(d.Exists) {
						foreach(FileInfo fileInfo in d.GetFiles("Server*.lic")) {
							try {
								LicenseInfo license = LicenseInfo.FromFile(fileInfo.FullName, GetType().Assembly);
								licences.Add(license);
							}
							catch {
							}
						}
					}
				}
			}
			int longestDaysBeforeExpired = int.MinValue;
			LicenseInfo validLicense = null;
			foreach(LicenseInfo license in licences) {
				if(longestDaysBeforeExpired < license.DaysBeforeExpired) {
					longestDaysBeforeExpired = license.DaysBeforeExpired;
					validLicense = license;
				}
			}
			return validLicense;
		}

		/// <summary>
		/// Errors are logged to the event log and not rethrown, so a setter that triggers this save
		/// never fails because of disk problems.
		/// </summary>
		public void Save() {
			try {
				StringWriterWithEncoding writer = new StringWriterWithEncoding(Encoding.UTF8);
				serializer.Serialize(writer, this, noNamespaces);
				// Any self-closing SQLiteDatabase element in the output is rewritten as an empty
				// Database element before the file is written.
				Regex sPattern = new Regex(@"\<SQLiteDatabase((\s+.*?)|())\/>");
				string content = sPattern.Replace(writer.ToString(), "<Database />");
				File.WriteAllText(ConfigPath, content, Encoding.UTF8);
			}
			catch(Exception e) {
				EventLogger.WriteEntry(ExceptionInfoGenerator.GetExceptionInfo(e), EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// Callback for the shared listener: it saves after each change to Instance unless Load is
		/// in progress.
		/// </summary>
		static void instanceListenerAction() {
			if(!Instance.listening)
				Instance.Save();
		}

		/// <summary>
		/// The serializer and namespace table are built before Instance is created and the listener
		/// is attached last, so the constructor's own setup raises no saves.
		/// </summary>
		static ServerSettings() {
			serializer = new XmlSerializer(typeof(ServerSettings));
			noNamespaces = new XmlSerializerNamespaces();
			noNamespaces.Add(String.Empty, String.Empty);
			Instance = new ServerSettings();
			instanceListener = new ModelChangeListener<ServerSettings> (Instance, () => instanceListenerAction());
		}
	}
}
