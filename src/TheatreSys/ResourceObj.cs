/*
 * Holds input and output lists of name and id pairs; both start empty rather than null, so callers
 * can add to them right away.
 */
using System.Collections.Generic;

namespace TheatreSys
{
    public class ResourceObj
    {
        public List<Config> input = new List<Config>();
        public List<Config> output = new List<Config>();

        public class Config
        {
            public string name;
            public int id;

            public Config(string name, int id)
            {
                this.name = name;
                this.id = id;
            }
        }
    }
}
