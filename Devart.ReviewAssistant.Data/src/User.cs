/*
 * Entity Framework model of a user account: name, initials, full name, email, admin flag, an
 * optional principal Guid and identifiers on an external server, plus notification preferences.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Devart.ReviewAssistant.Data
{
    public class User : IDeletableDataModel
    {
        #region Properties

        public virtual Guid Id { get; set; }

        public virtual string Name { get; set; }
        public virtual Guid? PrincipalGuid { get; set; }
        public virtual string Initials { get; set; }

        public virtual string Password { get; set; }

        public virtual string FullName { get; set; }
        public virtual bool IsAdmin { get; set; }

        public virtual string Email { get; set; }
        public virtual string ExternalServerUrl { get; set; }
        public virtual string ExternalUserId { get; set; }
        public virtual NotificationPreferences NotificationPreferences { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// NotificationPreferences and RowInfo are created here, so a new user never has either of
        /// them null.
        /// </summary>
        public User()
        {
            NotificationPreferences = new NotificationPreferences();
            RowInfo = new RowInfo();
        }

        #endregion

        #region IDeletableDataModel Members

        public virtual RowInfo RowInfo { get; set; }
        public virtual bool IsDeleted { get; set; }

        #endregion
    }
}
