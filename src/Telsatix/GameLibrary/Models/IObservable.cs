/*
 * Lets a subscriber register or remove a callback that takes an object argument.
 */
using System;

namespace Telsatix.GameLibrary.Models
{
    public interface IObservable
    {
        void Observe(object subscriber, Action<object> observer);

        void Unobserve(object subscriber, Action<object> observer);
    }
}
