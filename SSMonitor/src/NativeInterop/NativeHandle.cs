/*
 * Declares a 4-byte sequential struct that mirrors a native class. Its assignment and release
 * operations take raw pointers and pass them straight to NativeMonitor, which does the actual work
 * on the pointed-to memory.
 */
namespace NativeInterop {
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.VisualC;
    
    
    [MiscellaneousBits(64)]
    [DebugInfoInPDB()]
    [NativeCppClass()]
    [StructLayout(LayoutKind.Sequential, Size=4)]
    internal struct NativeHandle {
        
        // Native accessor for operator=
        [SpecialName()]
        unsafe public static void AssignFrom(NativeHandle* s, NativeHandle* t) {
            // Both pointers go through unchanged, and NativeMonitor decides how t's contents are
            // applied to s.
            NativeMonitor.AssignNativeHandle(s, t);
        }
        
        // Native accessor for the destructor
        [SpecialName()]
        unsafe public static void Release(NativeHandle* s) {
            // A managed copy of these 4 bytes runs no cleanup; only this call reaches the native
            // release.
            NativeMonitor.ReleaseNativeHandle(s);
        }
    }
}
