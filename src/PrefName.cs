/// <summary>
/// Holds string constants that name stored settings, counters and saved game details, so every
/// caller shares one spelling of each key; the class has no state or methods.
/// </summary>
public class PrefName
{
    public const string PlayedTimes = "PlayedTimes";//游戏局数
	public const string HasCommented = "HasCommented";//是否已评论
	public const string IsMute = "IsMute";//是否静音
	public const string EnableZoom = "EnableZoom";//是否允许Zoom
	public const string AutoZoomOut = "AutoZoomOut";//自动缩小飞机
	public const string Difficulty = "Difficulty";//难度
	public const string TakeOffNum = "TakeOffNum";//起飞点数
	public const string Speed = "Speed";//速度
	public const string FinishedTimes = "FinishedTimes";//比赛已完成局数
	public const string PlayerWinTimes = "PlayerWinTimes";
	public const string PlayerLossTimes = "PlayerLossTimes";
	public const string OMPlayerWinTimes = "OMPlayerWinTimes";
	public const string OMPlayerLossTimes = "OMPlayerLossTimes";
    //撞机情况
    public const string OMCRASHED_PLANE_COUNT = "OMCrashedCount";//玩家与AI飞机相撞
    public const string OMBEING_CRASHEDN_PLANE_COUNT = "OMBeingCrashedCount";//AI飞机与玩家相撞
	public const string OMPlayerDrawTimes = "OMPlayerDrawTimes";
	public const string HasRated = "HasRated";//是否已评分
	public const string LastPlayerCount = "LastPlayerCount";


	/// <summary>
	/// The constant is named Index but its text is "LastPlayerId"; lookups go by the text, not the
	/// constant's name.
	/// </summary>
	public const string LastPlayerIndex = "LastPlayerId";//上一个开始玩的人偏移量，只适用于本机


	public const string RolledNum = "RolledNum";
	/// <summary>
	/// The name and text differ here too, and the text keeps the spelling "Seleted" as it stands.
	/// </summary>
	public const string SeletedPlaneIndex = "SeletedPlaneId";//被选中的飞机ID

	public const string HasBonusRoll = "HasBonusRoll";


	/// <summary>
	/// These four values end in an underscore and use a short tag such as "PType_" instead of
	/// repeating the constant's name.
	/// </summary>
	public const string PlayerType = "PType_";
	public const string PlayerColour = "PColour_";
	public const string PlayerHasFinished = "PFinish_";
    public const string PlayerRolled6Count = "PRolled6_";

	/// <summary>
	/// The plane entries follow the same underscore-ending form, each tagged with "Pl".
	/// </summary>
	public const string PlaneLandIndex = "PlLandIndex_";
	public const string PlaneHomeLandIndex = "PlHomeLandIndex_";
	public const string PlaneTakenOff = "PlTakenOff_";
	public const string PlaneReachedDestination = "PlReachedDes_";    //进停机坪

    //局内暂停
	public const string HasPausedRecently = "HasPausedRecently";
	public const string HasAds = "HasAds";


    public const string LimitOnlineMP = "LimitOnlineMP";//限制不能连续玩在线对战
    public const string OnlineMPPlayedDate = "OnlineMPPlayedDate";
    public const string OnlineMPPlayedTimes = "OnlineMPPlayedTimes";

    public const string Region = "Region";//区服

    public const string NewsCounter = "NewsCounter";//消息中心cell点击次数

}
