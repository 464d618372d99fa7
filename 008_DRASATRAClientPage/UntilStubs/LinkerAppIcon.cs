// Stands in for Linker.Models.AppIcon of stubs/ (issue 5) until stubs/Stubs.csproj is in this
// branch: the csproj compiles this file only while that project is absent. Delete it at the merge.
namespace Linker.Models
{
    public class AppIcon
    {
        public string iconName { get; set; }
    }
}
