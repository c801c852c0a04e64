/*
 * Declares the WCF contracts that clients call: a help contract and the main review service. Most
 * operations take a LoginInfo, return an OperationResult with a status and message, and hand their
 * payload back through out or ref parameters, which WCF carries in the reply. The version queries
 * and GetAvailableDomains return their value directly instead. The data types named in these
 * signatures are the data contracts that the other files of this namespace define.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Collections.Generic;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;



namespace Devart.ReviewAssistant.Contracts
{
  [ServiceContract]
  public interface IReviewAssistantHelp
  {
    /// <summary>
    /// With Action set to "*", Help receives any message whose action matches no other operation of
    /// this contract. Returning a raw Message lets it build the reply by hand.
    /// </summary>
    [OperationContract(Action = "*", ReplyAction = "*")]
    Message Help();
  }


  [ServiceContract]
  public interface IReviewAssistantService
  {
    [OperationContract]
    int GetContractVersion();

    [OperationContract]
    string GetProductVersion();

    [OperationContract]
    OperationResult CheckLogin(LoginInfo loginInfo);

    [OperationContract]
    OperationResult GetData(LoginInfo loginInfo, DataFilter filter, out ReviewAssistantData data);

    [OperationContract]
    OperationResult GetReviews(LoginInfo loginInfo, ReviewsFilter filter, out ReviewsApiInfo data);

    [OperationContract]
    OperationResult GetHierarchyData(LoginInfo loginInfo, DataFilter filter, out HierarchyData data);

    /// <summary>
    /// The review and comment are picked by numeric ids within a project, not by Guid; the result
    /// comes back through statusData.
    /// </summary>
    [OperationContract]
    OperationResult GetReviewStatus(LoginInfo loginInfo, DataFilterType clientFilterType, string projectId, int reviewNumericId, int commentNumericId, out ReviewStatusData statusData);


    [OperationContract]
    OperationResult SendHierarchy(LoginInfo loginInfo, HierarchyData hierarchyData);

    /// <summary>
    /// Besides the status, the service fills generatedNumericIds, a map from Guid keys to int
    /// values.
    /// </summary>
    [OperationContract]
    OperationResult SendComments(LoginInfo loginInfo, CommentsData commentsData, out Dictionary<Guid, int> generatedNumericIds);

    /// <summary>
    /// reviewInfo is passed by ref, so the copy the service sends back replaces the caller's object
    /// when the call returns.
    /// </summary>
    [OperationContract]
    OperationResult SendReview(LoginInfo loginInfo, ref ReviewInfo reviewInfo);

    [OperationContract]
    OperationResult GetLicenseInformation(LoginInfo loginInfo, out LicenseData[] licensesInfo);

    [OperationContract]
    OperationResult SetPaidLicense(string licenseKey);

    [OperationContract]
    OperationResult GetRevisionsInformation(Guid repositoryId, string[] revisions, DateTime? startTime, out Dictionary<string, RevisionInfo> revisionsInfo);

    /// <summary>
    /// One call returns two separate logs through the out parameters, for comments and for reviews,
    /// selected by the same LogFilter.
    /// </summary>
    [OperationContract]
    OperationResult GetLogData(LoginInfo loginInfo, LogFilter logFilter, out CommentLogData commentLogData, out ReviewLogData reviewLogData);

    [OperationContract]
    IList<string> GetAvailableDomains(LoginInfo loginInfo);

    [OperationContract]
    OperationResult GetReport(LoginInfo loginInfo, ReportParameters parameters, out ReportData data);

    [OperationContract]
    OperationResult SetNewPassword(string userLogin, string newPassword);
  }
}
