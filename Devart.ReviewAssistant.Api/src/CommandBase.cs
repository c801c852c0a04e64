using System;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using Devart.ReviewAssistant.Api;
using Devart.ReviewAssistant.Api.Localization;
using Devart.ReviewAssistant.Contracts;

/// <summary>
/// Runs a command against the server: opens the service at the -server address, checks its
/// contract, logs in with -login and -password and lets the command write its XML to the console.
/// </summary>
internal abstract class CommandBase : ICommand {
  protected abstract string CommandName { get; }
  protected abstract ParametersBase GetParameters { get; }

  protected abstract OperationResult Execute(IOutputWriter outputWriter, IReviewAssistantService service, LoginInfo loginInfo);

  ParametersBase ICommand.GetParameters() {
    return GetParameters;
  }

  /// <summary>
  /// With -help only the usage is printed. A failed server result throws OtherError with the
  /// result's text.
  /// </summary>
  public void Execute() {
    ParametersBase parameters = GetParameters;
    if (parameters.ShowHelp) {
      ShowUsage();
      return;
    }
    string contractUrl = BindingHelper.GetContractUrl(parameters.ServerUrl);
    if (string.IsNullOrEmpty(contractUrl)) {
      throw new ReviewAssistantApiException(ApiErrorCode.InvalidArgs, S.ServerNotGiven);
    }
    Uri contractUri = new Uri(contractUrl);
    OperationResult result = null;
    BindingHelper.PerformServerOperation(contractUri, delegate {
      bool isSecure = contractUri.Scheme == Uri.UriSchemeHttps;
      ChannelFactory<IReviewAssistantService> factory = new ChannelFactory<IReviewAssistantService>(
        BindingHelper.CreateCompatibleBinding(new TimeSpan(0, 0, 30), new TimeSpan(0, 2, 0), isSecure), new EndpointAddress(contractUri));
      BindingHelper.SetupEndPoint(factory.Endpoint);
      try {
        IReviewAssistantService service = factory.CreateChannel();
        result = BindingHelper.CheckContract(service, parameters.ServerUrl);
        if (result.IsOk) {
          LoginInfo loginInfo = new LoginInfo { UserName = parameters.Login, Password = parameters.Password };
          result = service.CheckLogin(loginInfo);
          if (result.IsOk) {
            result = Execute(CreateOutputWriter(parameters), service, loginInfo);
          }
        }
      } finally {
        factory.Abort();
      }
    });
    if (!result.IsOk) {
      throw new ReviewAssistantApiException(ApiErrorCode.OtherError, result.ToString());
    }
  }

  /// <summary>
  /// Prints what the command does and the labels of its options.
  /// </summary>
  public void ShowUsage() {
    Console.WriteLine(CommandName);
    Console.WriteLine(S.UsageOptions);
    foreach (PropertyInfo property in GetParameters.GetType().GetProperties()) {
      CommandOptionAttribute option = (CommandOptionAttribute)Attribute.GetCustomAttribute(property, typeof(CommandOptionAttribute));
      if (option != null) {
        Console.WriteLine(option.GetSecondLabel() == null ? "  -{0}" : "  -{0}, -{1}", option.GetLabel(), option.GetSecondLabel());
      }
    }
  }

  private static IOutputWriter CreateOutputWriter(ParametersBase parameters) {
    if (parameters.UseUtf8ForOutput) {
      Console.OutputEncoding = new UTF8Encoding(false);
    }
    return new XmlOutputWriter(Console.Out);
  }
}
