/*
 * Keeps static registries of event instances. Each Active or Passive constructor adds itself under
 * its id to the matching dictionary, which is created on first use. Dictionary.Add rejects a
 * repeated key, so constructing two events of one kind with the same id throws.
 */
using System.Collections.Generic;

namespace Worker.Rooms.Entities.Characters.Events {
    public abstract class Event {

        //динамические массивы ивентов, чтобы их индексировать
        public static Dictionary<int, Active> actives;
        public static Dictionary<int, Passive> passives;

        public Event(int id) {
            if(actives == null) {
                actives = new Dictionary<int, Active>();
            }
            if(passives == null) {
                passives = new Dictionary<int, Passive>();
            }

            if(this is Active) {
                actives.Add(id, (Active)this);
            } else {
                passives.Add(id, (Passive)this);
            }
        }
    }

    public abstract class Active : Event {
        public Active(int id) : base(id) { }

        public abstract bool Activate(Characters.Character master, int[] input, int index);
    }

    public abstract class Passive : Event {
        public Passive(int id) : base(id) { }
        
        public abstract void Dispose();
    }
}
