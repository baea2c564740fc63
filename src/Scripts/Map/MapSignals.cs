/*
 * Zenject signal types for the map: LookAt carries a location Uid, ZoomIn an ILocation, LevelUp an
 * int and BuildingsChange a list of strings. The others carry no data.
 */
using Zenject;
using System.Collections.Generic;

namespace Survival.Map
{
    public class MapSignals
    {
        public class LookAt : Signal<string, LookAt> { }
        public class ZoomIn : Signal<ILocation, ZoomIn> {}
        public class ZoomOut : Signal<ZoomOut> { }
        public class Raft : Signal<Raft> { }
       
        public class Misclick : Signal<Misclick> { }
        
        public class LevelUp : Signal<int, LevelUp> { }
        public class BuildingsChange : Signal<List<string>, BuildingsChange> { }
    }
}
