using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using DRASATRA.Common;

namespace RegisterCodeClassLibrary
{
    class DelegateFieldBinder
    {
       internal delegate void ObjectCallback(object o);

       internal static Module TargetModule;

       [MethodImpl(MethodImplOptions.NoInlining)]
       internal static void BindDelegateFields(Int32 typemdt)
       {
           // Adds the TypeDef table tag to a row number, so 3 becomes token 0x02000003.
           Type cscs = TargetModule.ResolveType(0x02000000 + typemdt);
           foreach (FieldInfo fieldInfo in cscs.GetFields())
           {
               // A field token 0x04000005 plus 0x06000000 gives 0x0A000005, the MemberRef row with
               // the same number.
               MethodInfo mi = (MethodInfo)TargetModule.ResolveMethod(fieldInfo.MetadataToken + 0x06000000);
               // Fields must be static; the resolved type is itself the delegate type.
               fieldInfo.SetValue(null, Delegate.CreateDelegate(cscs, mi));
           }
       }

       [MethodImpl(MethodImplOptions.NoInlining)]
       public DelegateFieldBinder()
       {
           EIKLAEFHEJCMLMHLAHJJGEPKNEEIDGADJOGG.ILFNJCFBIDHNJLEFBCJKHLEPKPCICHMAGCNF.CKNMNEBFBJOKAAPBOMCCIHKEMOCPAFFHLCAA();
       }

       [MethodImpl(MethodImplOptions.NoInlining)]
       static DelegateFieldBinder()
       {
           EIKLAEFHEJCMLMHLAHJJGEPKNEEIDGADJOGG.ILFNJCFBIDHNJLEFBCJKHLEPKPCICHMAGCNF.CKNMNEBFBJOKAAPBOMCCIHKEMOCPAFFHLCAA();
           TargetModule = typeof(DelegateFieldBinder).Assembly.ManifestModule;
       }
    }

}
