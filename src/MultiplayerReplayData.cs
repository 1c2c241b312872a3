/// <summary>
/// Extends a ghost replay with a participant ID and a pot value. The first constructor copies the
/// fields of an existing replay and builds the package; the byte-array constructor passes the data
/// to the base constructor. BuildPackage writes the ID and then the pot before the base fields, and
/// DecomposePackage reads them back in that same order, so the two orders must stay matched.
/// </summary>
public class MultiplayerReplayData : GhostReplayData
{
	int _Pot;

	string _ParticipantID = string.Empty;
    public MultiplayerReplayData(string pID, int pot, GhostReplayData ghostData)
    {
		_ParticipantID = pID;
		_Pot = pot;

		_BikeId = ghostData.BikeId;
		_BikeLevel = ghostData.BikeLevel;
		_Track = ghostData.Track;
		_FinishTime = ghostData.FinishTime;
		_ReplayData = ghostData.RawData;
		_Customization = ghostData.Customization;
		
		BuildPackage();
    }

	public MultiplayerReplayData(byte[] data) : base(data)
	{
	}

	public string ParticipantID { get { return _ParticipantID; } }

	public override void DecomposePackage()
	{
		_ParticipantID = ReadValue<string>();
		_Pot = ReadValue<int>();
		
		base.DecomposePackage();
	}

	public override void BuildPackage()
	{
		WriteValue<string>(_ParticipantID);
		WriteValue<int>(_Pot);
		
		base.BuildPackage();
	}

	public int Pot { get { return _Pot; } }
}
