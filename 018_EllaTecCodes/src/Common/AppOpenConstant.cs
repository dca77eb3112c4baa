namespace EllaTec.Codes.Common
{
    /// <summary>
    /// The application's login name that the launchers of AppSendParaUtil.10 put before the encrypted start data (and in
    /// "LoginKey"). The holder stands nowhere in the repo and the name is out of it: a placeholder made from its name.
    /// </summary>
    public static class AppOpenConstant
    {
        public const string ApplicationLoginName = "#ApplicationLoginName";
    }
}
