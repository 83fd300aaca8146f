/*
 * Treats a null delegate, or one with an empty invocation list, as empty.
 */
using System;
using UnityEngine;

public static class MulticastDelegateExtensions
{
    public static bool IsNullOrEmpty(this MulticastDelegate self)
    {
        if (self == null || self.GetInvocationList() == null)
            return true;
        return self.GetInvocationList().Length == 0;
    }
}
