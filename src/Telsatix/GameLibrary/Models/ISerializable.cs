/*
 * Two-way contract: objects convert to and from a serializer-specific representation, given a
 * target type.
 */
using System;

namespace Telsatix.GameLibrary.Models
{
    public interface ISerializable
    {
        object Serialize(ISerializer serializer);

        void Deserialize(ISerializer serializer, object obj);
    }

    public interface ISerializer
    {
        object Serialize(object obj);

        object Deserialize(object obj, Type type);
    }
}
