using VALSAFEN.Mobile.Common.Configuration.Intf;

namespace VALSAFEN.Mobile.Common.Configuration
{
    /// <summary>
    /// The settings registered in ConfigCommon, resolved through Ioc on each access.
    /// </summary>
    public static class Config
    {
        public static IApplicationSettings Application => Ioc.Resolve<IApplicationSettings>();

        public static IAccountSettings Account => Ioc.Resolve<IAccountSettings>();

        public static IEventSettings Events => Ioc.Resolve<IEventSettings>();
    }
}
