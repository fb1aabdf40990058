// Namespaces the first commit's UI files import (BackgroundPage, App, settings views) of which no type is used.
namespace VALSAFEN.Mobile.Common.Dependency
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace VALSAFEN.Mobile.Common.Server.Web
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace VALSAFEN.Mobile.Common.ViewModels.AgreementViewModelXaml
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used (AgreementViewModel is in ViewModels).
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace VALSAFEN.Mobile.Common.Constants
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace VALSAFEN.Mobile.Common.Managers
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace VALSAFEN.Mobile.Common.Managers.Drager
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace VALSAFEN.Mobile.Common.Protocol.Controllers
{
    /// <summary>
    /// Keeps the imported namespace; no type of it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
