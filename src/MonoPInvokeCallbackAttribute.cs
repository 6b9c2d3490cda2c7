/*
 * An attribute that holds no data; its constructor takes a type and discards it.
 */
using System;
using UnityEngine;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
	{
        
	} 
}
