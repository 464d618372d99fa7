// 014的类别控件引用此命名空间，其中没有它们用到的类型
namespace DRASATRA.Common.AutoSplitWordCategory.Entity
{
}
