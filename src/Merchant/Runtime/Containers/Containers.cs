/*
 * Contract for a cell-based storage with a uid: lookup by ThingType, a selected cell, clearing
 * with an optional hard reset, and resizing. Listen and Unlisten manage Action callbacks next to a
 * Fire method.
 */
using System;
using Containers.Models;
using Things.Models;

namespace Containers
{
    public interface IStorage
    {
        string Uid { get; }

        Cell[] Cells { get; }
        Cell Selected { get; }
        int Length { get; }

        Cell Find(ThingType kind);

        void Clear(bool hardReset = false);

        void Listen(Action callback);
        void Unlisten(Action callback);

        void Fire();
        void Resize(int value);
    }
}
