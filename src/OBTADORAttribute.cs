/*
 * Attribute that keeps only SizeConst; its constructor argument is discarded.
 */
using System;
using System.Runtime.InteropServices;

public class OBTADORAttribute : Attribute
{
    public OBTADORAttribute(UnmanagedType umType)
    {

    }

    public int SizeConst
    {
        get;
        set;
    }
}
