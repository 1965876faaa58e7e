using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// The game's client of its rank server (address "host:port" from the GAME_SERVER setting). Each
/// request opens its own TCP connection; the reply is read on a background thread and announced
/// through the receive flags, which the panels poll in Update.
/// Protocol: UTF-8 lines ending in "\n", fields separated by tabs (tabs and line breaks inside a
/// name are sent as spaces), one request per connection:
///   RANK mode start count id name         answer: one row "no name score planeType" for each rank
///                                          from start on (at most count), then the asker's own row
///                                          (no 0 and score 0 before any score), then "END"
///   SCORE mode id name planeType score    answer: "RANK n", the rank the new score takes
/// Any other answer ("ERR reason" from the server) counts as a failure.
/// </summary>
public class FJSocket {
	public class ScoreRow {
		public int no;
		public string name;
		public int score;
		public byte planeType;
	}

	static FJSocket _instance;

	// Replaced whole when a page arrives, before receiveRank is raised.
	public List<ScoreRow> scoreData = new List<ScoreRow>();
	public int myRank;
	public volatile bool receiveRank;
	public volatile bool receiveScore;
	public volatile bool receiveFail;

	private object sync = new object();
	// The connection of the request in flight; a reply is only announced while it is still this one.
	private TcpClient client;

	public static FJSocket Instance{
		get{
			if(_instance == null){
				_instance = new FJSocket();
			}
			return _instance;
		}
	}

	public void SendRank(int startNo, int count, int gameMode){
		PlayerData playerData = PlayerData.Instance;
		Send(Line("RANK", gameMode, startNo, count, playerData.onlyID, playerData.productName), true);
	}

	public void SendScore(int score, int planeType, int gameMode){
		// A failed send leaves 0, which the battle record keeps as "no rank".
		myRank = 0;
		PlayerData playerData = PlayerData.Instance;
		Send(Line("SCORE", gameMode, playerData.onlyID, playerData.productName, planeType, score), false);
	}

	/// <summary>
	/// Ends the conversation: closes the connection in flight (its reply, if any comes, is dropped)
	/// and clears flags not yet taken, so a rank failure is not later taken for a score's.
	/// </summary>
	public void StopAndClose(){
		lock(sync){
			if(client != null){
				client.Close();
				client = null;
			}
			receiveRank = false;
			receiveScore = false;
			receiveFail = false;
		}
	}

	private static string Line(params object[] fields){
		StringBuilder sb = new StringBuilder();
		for(int i=0;i<fields.Length;i++){
			if(i > 0){
				sb.Append("\t");
			}
			sb.Append(fields[i].ToString().Replace('\t',' ').Replace('\r',' ').Replace('\n',' '));
		}
		return sb.Append("\n").ToString();
	}

	private void Send(string request, bool rank){
		StopAndClose();
		TcpClient c = new TcpClient();
		lock(sync){
			client = c;
		}
		Thread thread = new Thread(delegate(){ Talk(c, request, rank); });
		thread.IsBackground = true;
		thread.Start();
	}

	private void Talk(TcpClient c, string request, bool rank){
		List<ScoreRow> rows = null;
		int rankNo = 0;
		try{
			string address = Environment.GetEnvironmentVariable("GAME_SERVER");
			if(string.IsNullOrEmpty(address)){
				address = "127.0.0.1:9001";
			}
			int colon = address.LastIndexOf(':');
			int port = int.Parse(address.Substring(colon + 1));
			c.SendTimeout = 5000;
			c.ReceiveTimeout = 5000;
			IAsyncResult ar = c.BeginConnect(address.Substring(0, colon), port, null, null);
			if(!ar.AsyncWaitHandle.WaitOne(5000)){
				throw new TimeoutException("connect");
			}
			c.EndConnect(ar);
			NetworkStream stream = c.GetStream();
			byte[] data = Encoding.UTF8.GetBytes(request);
			stream.Write(data, 0, data.Length);
			StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
			if(rank){
				rows = ReadRows(reader);
			}else{
				string[] f = reader.ReadLine().Split('\t');
				if(f.Length != 2 || f[0] != "RANK" || !int.TryParse(f[1], out rankNo)){
					rankNo = 0;
				}
			}
		}catch(Exception){
			rows = null;
			rankNo = 0;
		}
		lock(sync){
			if(client != c){
				// Closed by StopAndClose or replaced by a newer request.
				return;
			}
			client = null;
			c.Close();
			if(rank && rows != null){
				scoreData = rows;
				receiveRank = true;
			}else if(!rank && rankNo > 0){
				myRank = rankNo;
				receiveScore = true;
			}else{
				receiveFail = true;
			}
		}
	}

	/// <summary>
	/// The rows up to "END", the asker's own row last; null when the answer is not that.
	/// </summary>
	private static List<ScoreRow> ReadRows(StreamReader reader){
		List<ScoreRow> rows = new List<ScoreRow>();
		string line;
		while((line = reader.ReadLine()) != null){
			if(line == "END"){
				return rows.Count > 0 ? rows : null;
			}
			string[] f = line.Split('\t');
			ScoreRow row = new ScoreRow();
			if(f.Length != 4 || !int.TryParse(f[0], out row.no) || !int.TryParse(f[2], out row.score)
				|| !byte.TryParse(f[3], out row.planeType) || row.planeType >= GeniusDescription.planeNames.Length){
				return null;
			}
			row.name = f[1];
			rows.Add(row);
		}
		return null;
	}
}
