/*
 * Declares the story-start signal carrying a string, and a holder class that hands one StoryStart
 * instance to consumers through its constructor.
 */
using Zenject;

namespace Stories01.Signals
{
    public class StoriesSignals
    {
        public class StoryStart : Signal<string, StoryStart>
        {
        }

        public class Story
        {
            public readonly StoryStart Start;
            
            public Story(
                StoryStart start)
            {
                Start = start;
            }
        }
    }
}
