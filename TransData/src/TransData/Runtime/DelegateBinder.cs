/*
 * Fills each public static field of a type from this assembly's manifest module with a delegate to
 * a method from the same module, using that field's own metadata token plus a fixed offset to find
 * the method.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace TransData.Runtime
{
    internal class DelegateBinder
    {
        internal delegate void ObjectCallback(object o);

        internal static Module CurrentModule;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BindDelegates(int typemdt)
        {
            // The resolved type must itself be a delegate type whose fields hold that delegate
            // type.
            Type delegateType = CurrentModule.ResolveType(33554432 + typemdt);
            foreach (FieldInfo field in delegateType.GetFields())
            {
                MethodInfo method = (MethodInfo)CurrentModule.ResolveMethod(100663296 + field.MetadataToken);
                field.SetValue(null, Delegate.CreateDelegate(delegateType, method));
            }
        }

        static DelegateBinder()
        {
            CurrentModule = typeof(DelegateBinder).Assembly.ManifestModule;
        }
    }
}
