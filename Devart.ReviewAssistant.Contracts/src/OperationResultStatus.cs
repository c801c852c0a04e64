using System.ComponentModel;

namespace Devart.ReviewAssistant.Contracts
{
    /// <summary>
    /// Underlying values follow declaration order starting at zero, so client and server agree only
    /// while the order stays fixed; new members go at the end. The Description text is the readable
    /// message for each result.
    /// </summary>
    public enum OperationResultStatus
    {
        /// <summary>
        /// Succesful operation
        /// </summary>
        [Description("OK")]
        Ok,

        /// <summary>
        /// Invalid login or password
        /// </summary>
        [Description("Invalid credentials")]
        InvalidLogin,

        /// <summary>
        /// Unsuccesful because there is more recent data on the server
        /// </summary>
        [Description("Conflict found")]
        ConflictFound,

        /// <summary>
        /// Unsuccesful because integrity of resulting data would be violated (database constraints)
        /// </summary>
        [Description("Constraint violated")]
        ConstraintViolated,

        /// <summary>
        /// Exception was thrown during operation execution
        /// </summary>
        [Description("Server exception")]
        ServerError,

        /// <summary>
        /// Unsuccesful because of insufficient user rights
        /// </summary>
        [Description("Access denied")]
        AccessDenied,

        /// <summary>
        /// Unsuccesful because of problems while sending request or receiving an answer
        /// </summary>
        [Description("Connection error")]
        CommunicationError,

        /// <summary>
        /// Unsuccesful because login limit has already been reached (for current license)
        /// </summary>
        [Description("Current license does not allow to login with this credentials")]
        UsersLimitExceededOnLogin,

        /// <summary>
        /// Unsuccesful because number of users limit would be exceeded (for current license)
        /// </summary>
        [Description("Current license does not allow to add another user")]
        UsersLimitExceededOnAdd,

        /// <summary>
        /// Unsuccesful because number of projects limit would be exceeded (for current license)
        /// </summary>
        [Description("Current license allows working with one project only")]
        ProjectsLimitExceeded,

        /// <summary>
        /// Unsuccesful because requested item was not found
        /// </summary>
        [Description("Data not found")]
        DataNotFound,

        /// <summary>
        /// Describes a failure of the client cache, not of the server.
        /// </summary>
        [Description("Client cache error")]
        ClientError,

        /// <summary>
        /// The account exists but has no password set yet.
        /// </summary>
        [Description("The password for your Review Assistant account is not set")]
        EmptyUserPassword,

        /// <summary>
        /// Unsuccesful because database is invalid (wrong version)
        /// </summary>
        [Description("Invalid Database")]
        InvalidDatabase,

        /// <summary>
        /// Carries an empty description, so it gives no readable message of its own.
        /// </summary>
        [Description("")]
        SilentError,

        /// <summary>
        /// No server URL is set in the connection options.
        /// </summary>
        [Description("The server URL is not set")]
        UrlIsNotSet
    }
}
