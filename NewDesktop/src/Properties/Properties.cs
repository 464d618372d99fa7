// 首页引用此命名空间，其中没有它用到的类型
namespace NewDesktop.Properties
{
}
