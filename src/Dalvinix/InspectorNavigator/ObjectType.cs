/*
 * Serializable enum of object kinds; None comes first, so it is the default value.
 */
using System;

namespace Dalvinix.InspectorNavigator
{
    [Serializable]
    public enum ObjectType
    {
        None,
        Asset,
        Instance,
        Folder,
        Scene
    }
}
