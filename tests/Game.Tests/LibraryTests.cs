/*
 * These tests run the game's libraries (user data storage, analytics reports, Guts routines, Larva
 * injection, the Loader phases, message buses and the GameObject extensions) one feature at a
 * time. NewWorld resets Host and registers a Recorder as the analytics service, so each report can
 * be checked as a flat string. Routines and waits are stepped by hand with Update or Step, without
 * engine frames. Injection and message tests build hierarchies whose nearest Context or
 * MessageContext serves the components below it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Dalrovik.Platform.Analytics;
using Dalrovik.Platform.Core;
using Guts;
using Guts.Coroutines;
using Guts.Larva;
using Guts.Loading;
using Guts.Messages;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	/// <summary>
	/// Records each event as its name followed by key=value pairs. The session calls and the error
	/// calls are ignored.
	/// </summary>
	public class Recorder : IAnalyticsService
	{
		public List<string> Sent = new List<string>();
		public void StartSession() { }
		public void StopSession() { }
		public void SendEvent(string name) { Sent.Add(name); }
		public void SendEvent(AnalyticsEvent e)
		{
			var parts = new List<string> { e.Name };
			foreach (var a in e.Attributes) parts.Add(a.Key + "=" + a.Value);
			Sent.Add(string.Join(" ", parts));
		}
		public void SendEventForProvider(string providerId, AnalyticsEvent e) { }
		public void SendError(string name, string message) { }
		public void SendError(AnalyticsError error) { }
		public void SendErrorForProvider(string providerId, AnalyticsError error) { }
	}

	/// <summary>
	/// The recorder is registered after the reset, so reports go to a fresh list.
	/// </summary>
	static Recorder NewWorld()
	{
		Host.Reset();
		var r = new Recorder();
		ServiceRegistry.RegisterService<IAnalyticsService>(r);
		return r;
	}

	[Fact]
	public void UserdataStorageKeepsRecordsAndCounters()
	{
		NewWorld();
		Assert.True(UserdataStorage.setHighScore(4, "Game-Easy"));
		// A record only counts when it beats the stored score: an equal 4 returns false.
		Assert.False(UserdataStorage.setHighScore(4, "Game-Easy"));
		Assert.Equal(4, UserdataStorage.getHighScore("Game-Easy"));
		Assert.Equal(0, UserdataStorage.getHighScore("Game-Zombie"));
		Assert.True(UserdataStorage.isFirstStartup());
		// isFirstStartup reports true only on the first call.
		Assert.False(UserdataStorage.isFirstStartup());
		Assert.True(UserdataStorage.hasNeverPreviouslyRated());
		// reportRate returns true only the first time.
		Assert.True(UserdataStorage.reportRate());
		Assert.False(UserdataStorage.reportRate());
		Assert.False(UserdataStorage.hasNeverPreviouslyRated());
		UserdataStorage.reportCompletedGame();
		UserdataStorage.newSession();
		UserdataStorage.reportCompletedGame();
		// newSession restarts the session count: one game after it, two in all, and one session.
		Assert.Equal(1, UserdataStorage.getCompletedSessionGames());
		Assert.Equal(2, UserdataStorage.getCompletedTotalGames());
		Assert.Equal(1, UserdataStorage.getSessionCount());
	}

	[Fact]
	public void AnalyticsManagerBucketsItsReports()
	{
		Recorder r = NewWorld();
		for (int i = 0; i < 7; i++) UserdataStorage.reportCompletedGame();
		// The test expects a session of -37 to report 30 and one of -5000 to report 1800. It also
		// expects the seven games to be reported as TOTAL_GAMES=5.
		AnalyticsManager.ReportSession(-37f);
		AnalyticsManager.ReportSession(-5000f);
		AnalyticsManager.ReportShare();
		AnalyticsManager.ReportShare();
		AnalyticsManager.ReportRating("BUTTON");
		AnalyticsManager.ReportStartLevel("Game-Impossible");
		// Game-Impossible reports START_HARD, and Startup sends nothing.
		AnalyticsManager.ReportStartLevel("Startup");
		Assert.Equal(new[] {
			"FIRST_GAME",
			"SESSION_ENDED SESSIONTIME=30 SESSION_GAMES=7",
			"SESSION_ENDED SESSIONTIME=1800 SESSION_GAMES=7",
			"SHARE TOTAL_SHARES=1 TOTAL_GAMES=5", "FIRST_SHARE TOTAL_GAMES=5",
			"SHARE TOTAL_SHARES=2 TOTAL_GAMES=5",
			"RATE TOTAL_GAMES=5 ENTRY_POINT=BUTTON",
			"START_HARD" }, r.Sent);
	}

	[Fact]
	public void MappingsTurnSceneNamesIntoKeys()
	{
		Assert.Equal("LEADERBOARD_ID_ZOMBIE", LeaderboardsMapping.getKey("Game-Zombie"));
	}

	/// <summary>
	/// Yielding an enumerator makes it a sub-routine. The outer routine resumes only after Inner
	/// ends.
	/// </summary>
	IEnumerator Nested(List<string> log, IRoutine wait)
	{
		log.Add("outer");
		yield return Inner(log, wait);
		log.Add("outer done");
	}

	IEnumerator Inner(List<string> log, IRoutine wait)
	{
		log.Add("inner");
		yield return wait;
		log.Add("inner done");
	}

	[Fact]
	public void GutsRoutinesCompose()
	{
		bool go = false;
		var log = new List<string>();
		var routines = new Routines();
		IRoutine nested = routines.Add(Nested(log, new WaitForPredicate(() => go)));
		// The first Update runs both levels up to the wait.
		routines.Update();
		Assert.Equal(new[] { "outer", "inner" }, log);
		go = true;
		routines.Update();
		// Once the predicate holds, the inner and outer routines both finish within the same
		// Update.
		Assert.Equal(new[] { "outer", "inner", "inner done", "outer done" }, log);
		Assert.True(nested.Done);

		var never = new WaitForPredicate(() => false);
		var any = new WaitForAny(never, new WaitForPredicate(() => true));
		any.Step();
		// WaitForAny ends as soon as one wait ends, and it kills the others too, so never is done.
		Assert.True(any.Done && never.Done);

		bool first = false;
		var seq = new WaitForSequence(new WaitForPredicate(() => first), new WaitForPredicate(() => true));
		var split = new WaitForSplit(new WaitForPredicate(() => first), new WaitForPredicate(() => true));
		seq.Step(); split.Step();
		Assert.False(seq.Done || split.Done);
		first = true;
		seq.Step(); split.Step();
		// When first becomes true, a single step finishes both. The sequence moves on to its
		// second wait, which is already true, within that step.
		Assert.True(seq.Done && split.Done);

		var signal = new ManualResetEvent(false);
		// The wait handle is never signalled, so the external routine ends only when it is killed.
		var external = new WaitForExternalRoutine(new EventWaitHandleRoutine(signal));
		var killed = routines.Add(Inner(log, new WaitForPredicate(() => false)));
		routines.Kill(killed);
		routines.Update();
		Assert.True(killed.Done);
		// After the Update, the killed routine and the finished one are both gone from the list.
		Assert.Equal(0, routines.Count);
		Assert.False(external.Done);
		external.Kill();
		Assert.True(external.Done);
	}

	public class Thing { }

	/// <summary>
	/// Two properties are marked [Inject]. NotInjected shows that an unmarked property is left
	/// alone.
	/// </summary>
	public class Needs : MonoBehaviour
	{
		[Inject] public Thing Thing { get; set; }
		[Inject] public Camera Camera { get; set; }
		public Thing NotInjected { get; set; }
	}

	[Fact]
	public void LarvaInjectsFromTheNearestContext()
	{
		Host.Reset();
		var root = new GameObject("root");
		var child = new GameObject("child");
		child.transform.parent = root.transform;
		var far = root.AddComponent<Context>();
		var near = child.AddComponent<Context>();
		Thing outer = new Thing(), inner = new Thing();
		far.Bind<Thing>(outer);
		near.Bind(typeof(Thing), inner);
		// Binding Camera to a Transform throws, because the value isn't a Camera.
		Assert.Throws<BindingException>(() => near.Bind<Camera>(child.transform));
		near.Bind<object>(root);
		// A binding made for object doesn't answer a lookup for GameObject.
		Assert.Null(near.GetValue(typeof(GameObject)));

		var needs = child.AddComponent<Needs>();
		Injector.Inject(needs, child.transform);
		// The injector searches up from child, so the near context's inner wins over the far
		// outer.
		Assert.Same(inner, needs.Thing);
		Assert.Null(needs.NotInjected);
		// Reflector returns the same class info for the same type each time.
		Assert.Same(Reflector.Instance.GetClass(typeof(Needs)), Reflector.Instance.GetClass(typeof(Needs)));
		Assert.Equal(2, Reflector.Instance.GetClass(typeof(Needs)).Properties.Count);
	}

	public static List<string> Phases = new List<string>();

	/// <summary>
	/// Logs every phase with the object's name, so the test can check their order.
	/// </summary>
	public class Phased : MonoBehaviour, IBindable, IManuallyInitialized
	{
		public void MapBindings() { Phases.Add("bind " + name); }
		public void Setup() { Phases.Add("setup " + name); }
		public void Begin() { Phases.Add("begin " + name); }
	}

	public class Plain : IManuallyInitialized
	{
		public void Setup() { Phases.Add("setup plain"); }
		public void Begin() { Phases.Add("begin plain"); }
	}

	[Fact]
	public void LoaderRunsThePhasesOverTheHierarchy()
	{
		Host.Reset();
		Phases.Clear();
		var prefab = new GameObject("a");
		prefab.AddComponent<Phased>();
		var b = new GameObject("b");
		b.AddComponent<Phased>();
		b.transform.parent = prefab.transform;
		b.layer = 3;
		Host.MarkPrefab(prefab);
		var parent = new GameObject("parent");

		// The root takes layer 5 and parent, while child b keeps its non-default layer 3. The
		// phases run as all binds, then all setups, then all begins, each time parent before
		// child.
		GameObject made = Loader.InstantiatePrefab(prefab, parent.transform, 5, true);
		Assert.Same(parent.transform, made.transform.parent);
		Assert.Equal(5, made.layer);
		Assert.Equal(3, made.transform.GetChild(0).gameObject.layer);
		Assert.Equal(new[] { "bind a", "bind b", "setup a", "setup b", "begin a", "begin b" },
			Phases.ConvertAll(p => p.Replace("(Clone)", "")));

		Phases.Clear();
		Loader.StartObject(new Plain());
		// Adding a component to a null object gives null.
		Assert.Null(Loader.AddComponent<Phased>(null));
		Assert.Equal(new[] { "setup plain", "begin plain" }, Phases);
	}

	public class Ping : Message { }

	public class Bus : MessageContext
	{
		public override void MapBindings() { Bind<MessageBus>(new MessageBus()); }
	}

	public class Listener : MessageBehaviour
	{
		public int Pings;
		[Message] void OnPing(Ping p) { Pings++; }
		[Message] protected virtual void OnPong(Ping p) { Pings += 10; }
		void NotAHandler(Ping p) { Pings += 100; }
	}

	// a private handler of the base class is reached; the override alone runs, once
	public class Derived : Listener { protected override void OnPong(Ping p) { Pings += 1000; } }

	[Fact]
	public void MessagesReachHandlersUntilDestroyed()
	{
		Host.Reset();
		var root = new GameObject("root");
		var bus = root.AddComponent<Bus>();
		var child = new GameObject("child");
		child.transform.parent = root.transform;
		var listener = child.AddComponent<Derived>();
		// StartPrefab links the listener to the Bus's MessageBus.
		Loader.StartPrefab(root);

		Assert.Same(bus.Messages, listener.Messages);
		bus.SendMessage(new Ping());
		// 1001 is 1 from OnPing plus 1000 from the override of OnPong. The base OnPong and the
		// unmarked method never run.
		Assert.Equal(1001, listener.Pings);
		UnityEngine.Object.Destroy(child);
		// The frame carries out the Destroy. After it, messages no longer reach the listener, and
		// RunCoroutine returns null.
		Host.Frame();
		listener.SendMessage(new Ping());
		Assert.Equal(1001, listener.Pings);
		Assert.Null(listener.RunCoroutine(new WaitForPredicate(() => false)));
	}

	public interface IMark { }
	public class Mark : MonoBehaviour, IMark { }

	[Fact]
	public void ExtensionsVisitShuffleAndFindInterfaces()
	{
		Host.Reset();
		var a = new GameObject("a");
		var b = new GameObject("b");
		var c = new GameObject("c");
		var d = new GameObject("d");
		b.transform.parent = a.transform;
		c.transform.parent = a.transform;
		d.transform.parent = b.transform;
		var deep = d.AddComponent<Mark>();
		var shallow = c.AddComponent<Mark>();
		var depth = new List<string>();
		var breadth = new List<string>();
		a.VisitDepthFirst(o => depth.Add(o.name));
		a.VisitBreadthFirst(o => breadth.Add(o.name));
		// The depth-first walk finishes b's branch (d) before c, while the breadth-first walk
		// takes level by level.
		Assert.Equal("abdc", string.Concat(depth));
		Assert.Equal("abcd", string.Concat(breadth));
		// The shallower match under c is found before the one under d. a itself has no IMark.
		Assert.Same(shallow, a.GetInterfaceInChildren<IMark>());
		Assert.Equal(2, a.GetInterfacesInChildren<IMark>().Count);
		Assert.Null(a.GetInterface<IMark>());

		c.layer = 2;
		a.SetLayerRecursivelyIfDefault(7);
		// Only layers still at the default are set to 7, so c keeps 2.
		Assert.Equal(new[] { 7, 7, 2, 7 }, new[] { a.layer, b.layer, c.layer, d.layer });

		var items = new List<int> { 1, 2, 3, 4, 5, 6 };
		items.Shuffle();
		items.Sort();
		// Shuffle only reorders the list, so sorting it again restores 1 to 6.
		Assert.Equal(new List<int> { 1, 2, 3, 4, 5, 6 }, items);

		Assert.Equal("String", Utility.UnqualifyType("System.String"));
		// A type name that doesn't resolve gives an empty string.
		Assert.Equal("", Utility.UnqualifyType("No.Such.Type"));
	}

	[Fact]
	public void Vector2iRoundsHalfToEven()
	{
		var v = new Vector2i(new Vector2(2.5f, 3.5f));
		// Halves round to even: 2.5 becomes 2 and 3.5 becomes 4.
		Assert.Equal(new Vector2i(2, 4), v);
		// (3 - 1, 1 - (-3)) gives (2, 4).
		Assert.True(new Vector2i(3, 1) - new Vector2i(1, -3) == new Vector2i(2, 4));
		Assert.Equal("2,4", v.ToString());
		Assert.Equal(new Vector2(2, 4), (Vector2)v);
	}
}
