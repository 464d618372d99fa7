// Named only in usings of the client page's dialogs and MaskBLL; none of their types is used.
namespace DRASATRA.Client.Page.ViewModel
{
}

namespace DRASATRA.Client.Provider
{
}

namespace DRASATRA.Client.Channel.Manager
{
}

namespace DRASATRA.Common.Constant
{
}

namespace DRASATRA.Common.Service
{
}

namespace DRASATRA.Common.Interface
{
}
