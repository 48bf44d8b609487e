using Next.Shell.WebClient.Interfaces;


namespace Next.Shell.WebClient.Types.NextCatalog.Authority
{
  /// <summary>
  /// Solmevik login with the trader id fixed for Alrilix, so callers cannot pass a different one.
  /// </summary>
  internal class AlrilixAuth : SolmevikAuth
  {
    private static readonly int alrilixTraderId = 271;


    public AlrilixAuth(string user, string pass, string customerNo, string authId, short languageId, string externalSessionId = null) : base(user, pass, customerNo, authId, languageId, alrilixTraderId, externalSessionId) { }

  }
}
