// Namespaces that LoginInformationPage imports and uses nothing from.
namespace DRASATRA.Common.BLL { }
namespace DRASATRA.Common.Model.Inner { }
