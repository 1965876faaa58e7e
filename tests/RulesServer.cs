// Rules of the game's client of its server (FJSocket) against the server stand-in: pages of ranks, the
// asker's own row, the rank of a score, and a server that is down or answers wrong; the rank panel and
// the result with it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class RulesServer : RulesTest
{
	static FJSocket S { get { return FJSocket.Instance; } }

	/// The player the next requests speak for.
	static void As(string id, string name)
	{
		PlayerPrefs.SetString("onlyid", id);
		PlayerPrefs.SetString("Product", name);
	}

	static int SendScore(int score, int plane, int mode)
	{
		S.SendScore(score, plane, mode);
		Assert.True(SpinWait.SpinUntil(() => S.receiveScore || S.receiveFail, 6000), "no answer");
		Assert.True(S.receiveScore, "the score failed");
		S.receiveScore = false;
		return S.myRank;
	}

	static List<string> Page(int start, int mode)
	{
		S.SendRank(start, 10, mode);
		Assert.True(SpinWait.SpinUntil(() => S.receiveRank || S.receiveFail, 6000), "no answer");
		Assert.True(S.receiveRank, "the page failed");
		S.receiveRank = false;
		return S.scoreData.Select(r => r.no + " " + r.name + " " + r.score + " " + r.planeType).ToList();
	}

	[Fact]
	public void PagesListTheRowsWithTheAskersRowLastAndAClosedSocketDropsTheAnswer()
	{
		const int mode = 77;
		for (int i = 1; i <= 3; i++)
		{
			As("p" + i, "P" + i);
			Assert.Equal(1, SendScore(1000 * i, i, mode)); // each a new best
		}
		As("me", "A\tB"); // a tab in a name goes as a space
		Assert.Equal(3, SendScore(1500, 5, mode));
		Assert.Equal(new[] { "1 P3 3000 3", "2 P2 2000 2", "3 A B 1500 5", "4 P1 1000 1", "3 A B 1500 5" }, Page(1, mode));

		S.SendRank(1, 10, mode); // closed before the answer: it is dropped
		S.StopAndClose();
		Thread.Sleep(300);
		Assert.False(S.receiveRank || S.receiveFail);
	}

	/// A port whose listener answers every connection with that text and closes it.
	static int Answering(string text)
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		var t = new Thread(() =>
		{
			for (int i = 0; i < 2; i++)
				using (TcpClient c = l.AcceptTcpClient())
				{
					byte[] b = System.Text.Encoding.UTF8.GetBytes(text);
					c.GetStream().Write(b, 0, b.Length);
				}
			l.Stop();
		});
		t.IsBackground = true;
		t.Start();
		return ((IPEndPoint)l.LocalEndpoint).Port;
	}

	[Fact]
	public void AServerDownOrAnsweringWrongIsAFailureThatBreaksNothing()
	{
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		try
		{
			foreach (int port in new[] { ClosedPort(), Answering("ERR\tbad request\n") }) // nobody there; a wrong answer
			{
				Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + port);
				S.SendRank(1, 10, 1);
				Assert.True(SpinWait.SpinUntil(() => S.receiveFail, 6000), "no failure");
				Assert.False(S.receiveRank);
				Assert.Empty(S.scoreData);
				S.receiveFail = false;
				S.SendScore(100, 0, 1);
				Assert.True(SpinWait.SpinUntil(() => S.receiveFail, 6000), "no failure");
				Assert.Equal((false, 0), (S.receiveScore, S.myRank));
				S.receiveFail = false;
			}
			// A battle's result keeps the record, with rank 0.
			BootMain(0);
			GC.score = 1234;
			Get<ReviveControl>("panel_revive").GiveUp();
			Assert.True(WaitReply(() => PD.GetBattleResult()[0].Split(',')[11] != "@"), "the record was not saved");
			Assert.Equal("0", PD.GetBattleResult()[0].Split(',')[11]);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_SERVER", server);
		}
	}

	[Fact]
	public void TheRankPanelDrawsPlaneHeadsAndBlanksTheLinesPastTheLastRank()
	{
		for (int i = 1; i <= 3; i++)
		{
			As("r" + i, "R" + i);
			SendScore(1900000000 + 1000 * i, i + 2, 1);
		}
		As("rank-me", "Captain");
		BootMenu();
		Do("call panel_menu GoRank");
		RankController rank = Get<RankController>("panel_rank");
		Func<int, string> line = i => string.Join(" ", new[] { "No", "Name", "Score" }.Select(c => rank.lines[i].transform.FindChild(c).GetComponent<UILabel>().text))
			+ " " + (rank.lines[i].transform.FindChild("Sprite1").gameObject.activeSelf ? rank.lines[i].transform.FindChild("Sprite1").GetComponent<UISprite>().spriteName : "-");
		Func<string> shown = () => string.Join(" | ", Enumerable.Range(0, 11).Select(line));
		for (int start = 1; ; start += 10)
		{
			string[][] rows = Server.Board.Answer("RANK\t1\t" + start + "\t10\trank-me\tCaptain").Split('\n')
				.Where(r => r.Contains('\t')).Select(r => r.Split('\t')).ToArray();
			string want = string.Join(" | ", Enumerable.Range(0, 10).Select(i => i < rows.Length - 1 ? rows[i] : new[] { "", "", "", "" })
				.Append(rows.Last()).Select(r => r[0] + " " + r[1] + " " + r[2] + " " + (r[3] == "" ? "-" : GeniusDescription.planeNames[int.Parse(r[3])])));
			Assert.True(WaitReply(() => shown() == want, 5), "page from " + start + ": " + shown());
			if (rows.Length < 11) break; // the last page: its spare lines are blank, without heads
			Do("call panel_rank NextPage");
		}
	}
}
