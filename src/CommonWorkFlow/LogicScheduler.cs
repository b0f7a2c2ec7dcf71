/*
 * Runs actions once after a delay, ticked by GameController every frame. Entries with the same key
 * can be dropped together by UnSchedule; due entries run in the order of their due time, then of
 * scheduling, and an entry scheduled while others run waits for the next Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonWorkFlow
{
    public class LogicScheduler
    {
        private class Entry
        {
            public Action action;
            public double due;
            public string key;
            public bool dropped;
        }

        private readonly List<Entry> _entries = new List<Entry>();
        private double _time;

        public void Schedule(Action action, float delay, string key = "")
        {
            _entries.Add(new Entry { action = action, due = _time + delay, key = key ?? string.Empty });
        }

        public void UnSchedule(string key)
        {
            foreach (Entry entry in _entries)
            {
                if (entry.key == key)
                {
                    entry.dropped = true;
                }
            }
            _entries.RemoveAll(e => e.key == key);
        }

        public void Update(float dt)
        {
            _time += dt;
            // OrderBy is stable, so entries due together keep their scheduling order.
            List<Entry> due = _entries.FindAll(e => e.due <= _time + 1e-6).OrderBy(e => e.due).ToList();
            foreach (Entry entry in due)
            {
                // Still listed until it runs, so an UnSchedule from an earlier action drops it.
                if (!entry.dropped)
                {
                    _entries.Remove(entry);
                    entry.action();
                }
            }
        }
    }
}
