/*
 * Runs actions once after a delay, ticked by GameController every frame. Entries with the same key
 * can be dropped together by UnSchedule; due entries run in the order of their due time, then of
 * scheduling, and an entry scheduled while others run waits for the next Update.
 */
using System;
using System.Collections.Generic;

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
            List<Entry> due = _entries.FindAll(e => e.due <= _time + 1e-6);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Entry entry in due)
            {
                _entries.Remove(entry);
            }
            foreach (Entry entry in due)
            {
                if (!entry.dropped)
                {
                    entry.action();
                }
            }
        }
    }
}
