using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules every job rests on, run on the engine stand-in inside the test process: table
/// loading, the server wait, and a singleton's life.
/// </summary>
public class RulesTests
{
	private static readonly string Dir = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N").Substring(0, 8));
	static RulesTests()
	{
		Directory.CreateDirectory(Path.Combine(Dir, "Data"));
		Host.Init(Dir, Path.Combine(Dir, "streaming"), Dir, "rules");
	}

	/// <summary>Runs the coroutine on the game's own coroutine host until it ends.</summary>
	private static void Run(IEnumerator routine)
	{
		bool done = false;
		CoroutineManager.StartCoroutineEx(Wrap(routine, () => done = true));
		for (int i = 0; i < 600 && !done; i++)
		{
			Host.Frame();
			System.Threading.Thread.Sleep(1);
		}
		Assert.True(done, "the coroutine never ended");
	}

	private static IEnumerator Wrap(IEnumerator routine, Action end)
	{
		yield return CoroutineManager.StartCoroutineEx(routine);
		end();
	}

	[Fact]
	public void ATableFillsOneDictionaryPerSectionKeyedByTheRowsFirstField()
	{
		using (BinaryWriter bw = new BinaryWriter(File.Create(Path.Combine(Dir, "Data", "Rules.jnz"))))
		{
			GDataWriter.SaveValue(bw, (ushort)2);
			GDataWriter.SaveStruct(bw, new TTextData(true) { textId = 7, textStr = "girl seven" });
			GDataWriter.SaveStruct(bw, new TTextData(true) { textId = 9, textStr = "girl nine" });
			GDataWriter.SaveValue(bw, (ushort)1);
			GDataWriter.SaveStruct(bw, new TTextData(true) { textId = 7, textStr = "boy seven" });
		}
		Dictionary<int, TTextData> girls = new Dictionary<int, TTextData> { { 1, new TTextData(true) } };
		Dictionary<int, TTextData> boys = new Dictionary<int, TTextData>();
		Run(GData.LoadStructData<int, TTextData>("Rules", false, girls, boys));

		Assert.Equal(new[] { 7, 9 }, girls.Keys);
		Assert.Equal("girl nine", girls[9].textStr);
		Assert.Equal("boy seven", boys[7].textStr);

		// A table that is not there leaves the dictionaries empty.
		Run(GData.LoadStructData<int, TTextData>("NoSuchTable", false, girls));
		Assert.Empty(girls);
	}

	[Fact]
	public void TheServerWaitEndsOnlyOnItsReply()
	{
		GWaitSvrMgr wait = GWaitSvrMgr.Inst;
		wait.StartWaitServer(1, 0);
		wait.EndWaitServer(2, 3);
		wait.EndWaitServer(1, 1);
		Assert.True(wait.IsWaitServer);
		wait.EndWaitServer(1, 0);
		Assert.False(wait.IsWaitServer);

		// A wait for a kind ends on any message of that kind.
		wait.StartWaitServer(3);
		wait.EndWaitServer(3, 68);
		Assert.False(wait.IsWaitServer);

		wait.StartWaitServer(10, 1);
		wait.StopWaitServer();
		Assert.False(wait.IsWaitServer);
	}

	[Fact]
	public void ASingletonIsMadeOnceNamedAfterItsClassAndMadeAgainAfterItsEnd()
	{
		EtceteraManager first = EtceteraManager.Inst;
		Assert.True(EtceteraManager.IsExist);
		Assert.Same(first, EtceteraManager.Inst);
		Assert.Equal("EtceteraManager", first.gameObject.name);

		EtceteraManager.DestroyInst();
		Assert.False(EtceteraManager.IsExist);
		Host.Frame();
		Assert.True(first == null);
		Assert.NotSame(first, EtceteraManager.Inst);
	}
}
