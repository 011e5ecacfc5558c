using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Neither method checks bounds. Length and index must stay within the buffer's element count, and
/// TBuffer must hold only contiguous TElement items.
/// </summary>
internal sealed class InlineArrayHelpers
{
    /// <summary>
    /// Creates a read-only span over the elements of an inline array, starting at offset zero.
    /// </summary>
    /// <returns>A span of the given length over the start of the buffer.</returns>
    internal static ReadOnlySpan<TElement> InlineArrayAsReadOnlySpan<TBuffer, TElement>(in TBuffer buffer, int length)
        => MemoryMarshal.CreateReadOnlySpan(ref Unsafe.As<TBuffer, TElement>(ref Unsafe.AsRef(in buffer)), length);

    /// <summary>
    /// Gets a reference to the element in the inline array at the given index.
    /// </summary>
    internal static ref TElement InlineArrayElementRef<TBuffer, TElement>(ref TBuffer buffer, int index)
        => ref Unsafe.Add(ref Unsafe.As<TBuffer, TElement>(ref buffer), index);
}
