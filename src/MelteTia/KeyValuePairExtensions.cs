/*
 * Adds an extension that wraps a KeyValuePair in KeyValuePairSerializable through its pair
 * constructor.
 */
using System.Collections.Generic;
using Symeza;

namespace MelteTia
{
    internal static class KeyValuePairExtensions
    {
        internal static KeyValuePairSerializable<K, V> ToKeyValuePairSerializable<K, V>(this KeyValuePair<K, V> pair)
        {
            return new KeyValuePairSerializable<K, V>(pair);
        }
    }
}
