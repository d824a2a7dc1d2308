/*
 * Lists mobs, each with an ID, a name and a tower level.
 */
using System.Collections.Generic;

public class MobsConfig
{
    public List<MobConfig> Mobs { get; set; }

    public class MobConfig
    {
        public int TowerLevel { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
    }
}
