/*
 * Base for the game tests. Each test starts a scene on the harness host, sends typed commands and
 * checks the engine's output lines, which are collected into one list. Play fails a command at
 * once if it logged an error, an exception or a stray tap, while LandsOn expects such a tap and
 * returns what caught it.
 */
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dailycare.Tests
{
    // a test plays the game as the Player does: a scene started on a clean engine, then typed commands
    public abstract class GameTest
    {
        protected readonly List<string> lines = new List<string>();

        protected GameTest()
        {
            // xUnit builds a new instance per test, so each test gets a fresh list. The static
            // output is repointed here, which is why the assembly disables parallel runs.
            EngineHost.output = lines.Add;
        }

        protected void Start(string scene)
        {
            Host.Start(scene);
        }

        protected void Play(params string[] commands)
        {
            foreach (string command in commands)
            {
                int before = lines.Count;
                Host.Execute(command);
                // Only lines logged by this command are checked. A tap line means something on top
                // caught the click.
                Assert.DoesNotContain(lines.Skip(before), l => l.StartsWith("error:") || l.Contains("] exception in") || l.StartsWith("tap at"));
            }
        }

        // a tap that something on top catches: the object it lands on
        protected string LandsOn(string command)
        {
            int before = lines.Count;
            Host.Execute(command);
            string landed = lines.Skip(before).FirstOrDefault(l => l.StartsWith("tap at"));
            Assert.NotNull(landed);
            // 9 is the length of "lands on ", so the rest of the line is the path of the object
            // hit.
            return landed.Substring(landed.IndexOf("lands on ") + 9);
        }

        protected bool Printed(string text)
        {
            // Matches a substring anywhere in any line logged since the test began.
            return lines.Any(l => l.Contains(text));
        }

        protected int Count(string text)
        {
            return lines.Count(l => l.Contains(text));
        }

        protected static T Get<T>(string path)
        {
            return Host.Find(path).GetComponent<T>();
        }

        protected static string Scene
        {
            get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }
        }
    }
}
