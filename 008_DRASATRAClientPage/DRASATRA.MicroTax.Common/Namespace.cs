// Named only in a using of 008's DesktopCategoryBLL; none of its types is used.
namespace DRASATRA.MicroTax.Common
{
}
