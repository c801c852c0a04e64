/*
 * Holds the log-on credentials for a version control connection and controls how they are written
 * to XML. The plain Password is never serialized, and an encoded copy is written under the
 * Password element only when AllowSavePassword is set. Reading that element back decodes the
 * password and turns AllowSavePassword on, so the flag survives a save and load through the
 * element's presence.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using Devart.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.VersionControl
{
    public class VCLogOnInfo : ModelBase<VCLogOnInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VCLogOnInfo"/> class.
        /// </summary>
        public VCLogOnInfo()
        { }

        [XmlIgnore]
        public bool AllowSavePassword { get; set; }

        [XmlElement("Password")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string EncryptedPassword
        {
            get
            {
                // XmlSerializer skips the element when saving is off, so this branch only affects
                // direct reads, which get an encoded empty string instead of the password.
                if (!AllowSavePassword)
                {
                    return PasswordEncodeHelper.EncodePassword(String.Empty);
                }
                return PasswordEncodeHelper.EncodePassword(Password);
            }
            set
            {
                Password = PasswordEncodeHelper.DecodePassword(value);
                // AllowSavePassword is itself excluded from XML, so this line is how a loaded
                // instance learns that the password was saved.
                AllowSavePassword = true;
            }
        }

        [XmlIgnore]
        public bool IsLastConnectSuccessful { get; set; }

        [XmlIgnore]
        public string Password { get; set; }

        [XmlIgnore]
        public bool PromptUserForCredentials { get; set; }

        public string User { get; set; }

        [DefaultValue(false)]
        public bool UseWindowsAuthentication { get; set; }
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeEncryptedPassword()
        {
            return AllowSavePassword;
        }

        /// <summary>
        /// Assigns the specified <see cref="VCLogOnInfo"/> to this instance.
        /// </summary>
        /// <param name="obj">The instance to assign from.</param>
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is null.</exception>
        protected override void AssignInternal(VCLogOnInfo obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            this.UseWindowsAuthentication = obj.UseWindowsAuthentication;
            this.User = obj.User;
            // The plain password and the flag are copied directly, without the encoding in
            // EncryptedPassword.
            this.Password = obj.Password;
            this.AllowSavePassword = obj.AllowSavePassword;
            this.IsLastConnectSuccessful = obj.IsLastConnectSuccessful;
            this.PromptUserForCredentials = obj.PromptUserForCredentials;
        }
    }
}
