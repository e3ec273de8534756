/*
 * Property attribute that stores the enum Type passed to its constructor.
 */
using System;
using UnityEngine;
 
public class EnumFlagAttribute : PropertyAttribute
{
    public System.Type enumType;

    public EnumFlagAttribute(Type enumType)
    {
        this.enumType = enumType;
    }
}
