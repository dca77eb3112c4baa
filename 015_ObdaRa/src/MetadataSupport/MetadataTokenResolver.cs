/*
 * Turns metadata tokens into runtime type and field handles for the module that defines this
 * class. The static constructor finds that module once by taking the first module of the class's
 * assembly, and stores its handle in a shared static field that both resolve methods then read.
 * Small helpers wrap each reflection step, and every method is marked against inlining.
 */
using global::System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace MetadataSupport
{
	internal partial class MetadataTokenResolver
	{
		internal static ModuleHandle moduleHandle;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle ResolveTypeHandle(int token)
		{
			return MetadataTokenResolver.moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeFieldHandle ResolveFieldHandle(int token)
		{
			return MetadataTokenResolver.moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MetadataTokenResolver()
		{
			AMIrDGXoY8K73einYWH(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static MetadataTokenResolver()
		{
            // Index 0 is the first module the assembly returns, so a token belonging to any other
            // module of a multi-module assembly would not resolve here.
            moduleHandle = GetModuleHandle(((object[])GetModules(GetTypeFromHandle(typeof(MetadataTokenResolver).TypeHandle).Assembly))[0]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReturnsTrue()
        {
            return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnsFalse()
        {
            return false;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle e)
		{
			return Type.GetTypeFromHandle(e);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetModules(object e) => ((Assembly)e).GetModules();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ModuleHandle GetModuleHandle(object e) => ((Module)e).ModuleHandle;
	}
}
