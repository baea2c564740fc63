/*
 * Joypad that reports X and Y floats to callbacks until Unlisten.
 */
using System;

namespace Acme.Interfaces
{
    public interface IJoypad
    {        
        void Listen(Action<float> X, Action<float> Y);
        void Unlisten();
    }
}
