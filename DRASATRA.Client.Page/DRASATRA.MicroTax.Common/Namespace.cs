// Named only in a using of DesktopCategoryBLL; none of its types is used.
namespace DRASATRA.MicroTax.Common
{
}
