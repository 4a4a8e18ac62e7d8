/*
 * Holds one player's seat: identity, colour, human or computer control, four plane controllers
 * built from a colour prefab, progress flags, and online win, loss and crash tallies kept in
 * PlayerPrefs and reported to Game Center leaderboards. Per-seat state is saved and restored under
 * keys made by appending the seat index to a key prefix. SaveData, SaveBriefData, the index
 * constructor and RestoreDetails must therefore use the same index. For computer turns,
 * GetSuitablePlaneToMove picks a plane for a roll, at random on easy and by scoring every plane
 * otherwise, then swaps it for the top plane of any stack on that land.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player.
/// </summary>
public class Player
{
    private string id;
    
    private string name;

    /// <summary>
    /// Selects the plane prefab, the hangar lands in CreatePlanes and the plane LastPosition reads.
    /// </summary>
    public MyColour colour;

    public bool isHuman;

    /// <summary>
    /// Determine whether the player's planes have all reached destination.
    /// </summary>
    public bool isFinished;

    public bool hasDisconnected;

    public int drawnNum = -1;

    /// <summary>
    /// Filled by CreatePlanes with four controllers in order 0 to 3. CanMove, CheckHasFinished,
    /// Roll3Six and the plane choice all iterate it, so it must exist before they run.
    /// </summary>
    public List<PlaneController> planes;
    
    /// <summary>
    /// Snapshot of another player's planes, filled by Copy and written out by SaveData. It is null
    /// when the copied player had no planes.
    /// </summary>
    private List<PlaneData> planeDataList;

    public int rolled6Count;

    private GameUtil gameUtil;
    
    private LandUtil landUtil;

    /// <summary>
    /// Vector2.zero marks the value as not yet computed, which is why the getter keeps recomputing
    /// while it stays zero.
    /// </summary>
    private Vector2 lastPosition = Vector2.zero;

    public float lastScale;

    public int planesCrashedCount;

    public int planesBeingCrashedCount;
    
    public int winCount;

    public int drawCount;

    public int lossCount;

    public Player ()
    {
        // Only the utility singletons are set; identity, colour and flags keep their field
        // defaults.
        InitUtils ();
    }
    
    /// <summary>
    /// GC player constructor.
    /// ID is the key, PlayerID in GC.
    /// </summary>
    /// <param name='id'>
    /// Identifier.
    /// </param>
    /// <param name='name'>
    /// Name.
    /// </param>
    public Player (string id, string name)
    {
        InitUtils ();
        this.id = id;
        this.name = name;
        // A Game Center player starts as human with colour NONE, not finished, with no sixes and
        // not disconnected.
        this.colour = MyColour.NONE;
        this.isHuman = true;
        this.isFinished = false;
        this.rolled6Count = 0;
        this.hasDisconnected = false;
    }

    /// <summary>
    /// Online multiplayer player constructor.
    /// Colour is the key.
    /// </summary>
    /// <param name='colour'>
    /// Colour.
    /// </param>
    /// <param name='isHuman'>
    /// Is human.
    /// </param>
    public Player (MyColour colour, bool isHuman)
    {
        InitUtils ();
        this.colour = colour;
        this.isHuman = isHuman;
        this.isFinished = false;
        this.rolled6Count = 0;
        this.hasDisconnected = false;
    }
    
    /// <summary>
    /// Offline multiplayer player constructor.
    /// Index is the key.
    /// </summary>
    /// <param name='index'>
    /// Index.
    /// </param>
    public Player (int index)
    {
        InitUtils ();
        // Reads the seat's saved type and colour; a missing type defaults to human and a missing
        // colour to enum value 0. The finished flag, six count and planes are loaded later by
        // RestoreDetails.
        this.isHuman = PrefsUtil.GetBool (GetPrefName (PrefName.PlayerType, index), true);
        this.colour = (MyColour)PlayerPrefs.GetInt (GetPrefName (PrefName.PlayerColour, index), 0);
    }

    private void InitUtils ()
    {
        gameUtil = GameUtil.GetInstance ();
        landUtil = LandUtil.GetInstance ();
    }

    public string ID {
        get {
            return this.id;
        }
        set {
            id = value;
        }
    }
    
    public string Name {
        get {
            return this.name;
        }
        set {
            name = value;
        }
    }
    
    public Vector2 LastPosition {
        get {
            // Computed lazily from the current world position of one plane chosen by colour: red
            // uses plane 1, yellow 3, blue 2 and green 0, while other colours leave it zero.
            // Because zero means unset, a plane standing at x = 0, y = 0 is re-read on every
            // access.
            if (lastPosition == Vector2.zero && planes != null) {
                switch (colour) {
                case MyColour.RED:
                    lastPosition = new Vector2 (planes [1].transform.position.x, planes [1].transform.position.y);
                    break;
                case MyColour.YELLOW:
                    lastPosition = new Vector2 (planes [3].transform.position.x, planes [3].transform.position.y);
                    break;
                case MyColour.BLUE:
                    lastPosition = new Vector2 (planes [2].transform.position.x, planes [2].transform.position.y);
                    break;
                case MyColour.GREEN:
                    lastPosition = new Vector2 (planes [0].transform.position.x, planes [0].transform.position.y);
                    break;
                }
            }
            return lastPosition;
        }
        set {
            lastPosition = value;
        }
    }

    /// <summary>
    /// Copy the specified player.
    /// </summary>
    /// <param name='_player'>
    /// Player.
    /// </param>
    public void Copy (Player _player)
    {
        // Copies colour, type, finished flag and six count but not ID or name. Plane state goes
        // into PlaneData snapshots, so the source controllers are not shared.
        this.colour = _player.colour;
        this.isHuman = _player.isHuman;
        this.isFinished = _player.isFinished;
        this.rolled6Count = _player.rolled6Count;
        if (_player.planes != null) {
            // A non-empty existing list is overwritten in place, each controller writing into the
            // slot of its own index, so that slot must already exist. Otherwise a fresh list is
            // built in the source's list order.
            if (planeDataList != null && planeDataList.Count > 0) {
                // Copy
                foreach (PlaneController plane in _player.planes) {
                    plane.CopyTo (planeDataList [plane.index]);
                }
            } else {
                // New
                planeDataList = new List<PlaneData> ();
                PlaneData planeData;
                foreach (PlaneController plane in _player.planes) {
                    planeData = new PlaneData ();
                    plane.CopyTo (planeData);
                    planeDataList.Add (planeData);
                }
            }
        } else {
            planeDataList = null;
        }
    }
    
    /// <summary>
    /// Restore the player's hand data.
    /// </summary>
    /// <param name='index'>
    /// Player index.
    /// </param>
    public void RestoreDetails (int index)
    {
        // Missing keys give not finished and zero sixes.
        this.isFinished = PrefsUtil.GetBool (GetPrefName (PrefName.PlayerHasFinished, index), false);
        this.rolled6Count = PlayerPrefs.GetInt (GetPrefName (PrefName.PlayerRolled6Count, index), 0);
        // Planes are created without Init, and each then restores its state using its list
        // position, 0 to 3, as the plane index.
        CreatePlanes (false);
        int planeIndex = 0;
        if (planes != null) {
            foreach (PlaneController planeController in planes) {
                planeController.RestoreData (this, planeIndex, colour);
                planeIndex ++;
            }
        }
    }
    
    /// <summary>
    /// Saves the data.
    /// </summary>
    /// <param name='index'>
    /// Player index.
    /// </param>
    public void SaveData (int index)
    {
        // For example, seat 2's colour goes under the colour prefix followed by 2.
        PrefsUtil.SetBool (GetPrefName (PrefName.PlayerType, index), isHuman);
        PlayerPrefs.SetInt (GetPrefName (PrefName.PlayerColour, index), (int)colour);
        PrefsUtil.SetBool (GetPrefName (PrefName.PlayerHasFinished, index), isFinished);
        PlayerPrefs.SetInt (GetPrefName (PrefName.PlayerRolled6Count, index), rolled6Count);
        
        // Plane snapshots are written only when the list holds more than one entry, each under its
        // list position.
        if (planeDataList != null && planeDataList.Count > 1) {
            int planeIndex = 0;
            foreach (PlaneData planeData in planeDataList) {
                planeData.SaveData (planeIndex);
                planeIndex ++;
            }
        }
    }

    /// <summary>
    /// Saves the brief data.
    /// </summary>
    /// <param name='index'>
    /// Index.
    /// </param>
    public void SaveBriefData (int index)
    {
        // Writes only the two values the index constructor reads back.
        PrefsUtil.SetBool (GetPrefName (PrefName.PlayerType, index), isHuman);
        PlayerPrefs.SetInt (GetPrefName (PrefName.PlayerColour, index), (int)colour);
    }

    private string GetPrefName (string prefix, int index)
    {
        return prefix + index;
    }

    /// <summary>
    /// Creates the planes.
    /// </summary>
    /// <param name='isNew'>
    /// Is new.
    /// </param>
    public void CreatePlanes (bool isNew)
    {
        // The list is replaced, and plane objects held by an earlier list are not destroyed here.
        planes = new List<PlaneController> ();
        GameObject planeObj;
        PlaneController planeController;
        UnityEngine.Object planePrefabObj = null;
        // Each colour's hangar lands start at 77, 82, 87 or 92; plane i stands on start + i. For
        // example yellow plane 3 uses 85. A colour outside the four cases keeps start 77 but has
        // no prefab, so Instantiate gets null.
        int homeLandIndex = 77;
        switch (colour) {
        case MyColour.RED:
            homeLandIndex = 77;
            planePrefabObj = Resources.Load ("_Prefabs/PlaneRed");
            break;
        case MyColour.YELLOW:
            homeLandIndex = 82;
            planePrefabObj = Resources.Load ("_Prefabs/PlaneYellow");
            break;
        case MyColour.BLUE:
            homeLandIndex = 87;
            planePrefabObj = Resources.Load ("_Prefabs/PlaneBlue");
            break;
        case MyColour.GREEN:
            homeLandIndex = 92;
            planePrefabObj = Resources.Load ("_Prefabs/PlaneGreen");
            break;
        }

        for (int i = 0; i < 4; i ++) {
            planeObj = UnityEngine.Object.Instantiate (planePrefabObj)as GameObject;
            planeController = GetPlaneController (planeObj);
            // Only new planes get Init with index i, hangar land start + i as both land arguments,
            // and the colour. Restored planes are left for RestoreData.
            if (isNew) {
                planeController.Init (i, homeLandIndex + i, homeLandIndex + i, colour);
            }
            planes.Add (planeController);
        }
    }

    /// <summary>
    /// Gets plane controller.
    /// </summary>
    /// <returns>
    /// The plane controller.
    /// </returns>
    /// <param name='planeObj'>
    /// plane game object.
    /// </param>
    private PlaneController GetPlaneController (GameObject planeObj)
    {
        // Returns null when given no object.
        if (planeObj != null) {
            return planeObj.GetComponent ("PlaneController") as PlaneController;
        }
        return null;
    }
    
    public void InitMyStats ()
    {
        // These tallies use device-wide keys with no seat index, so every Player that reads them
        // gets the same counts.
        winCount = PlayerPrefs.GetInt (PrefName.OMPlayerWinTimes, 0);
        drawCount = PlayerPrefs.GetInt (PrefName.OMPlayerDrawTimes, 0);
        lossCount = PlayerPrefs.GetInt (PrefName.OMPlayerLossTimes, 0);
    }

    public string GetPlayerInfoStr ()
    {
        // Draws are counted but not shown. With 5 wins and 2 losses the text is the win label, ":
        // 5 | ", the loss label and ": 2".
        return Language.Get ("win") + ": " + winCount + " | " + Language.Get ("loss") + ": " + lossCount;
    }

    public void Roll3Six ()
    {
        foreach (PlaneController planeController in planes) {
            // Every plane between take-off and destination is sent home, and the shared flying
            // counter rises once per plane sent.
            if (planeController.IsOnTheWay ()) {
                gameUtil.planesFlyingCount ++;
                planeController.FlyBackHome (false);
            }
        }
    }
    
    /// <summary>
    /// Determines whether this player can move by the specified rolledNumber.
    /// </summary>
    /// <returns>
    /// <c>true</c> if this player moveable; otherwise, <c>false</c>.
    /// </returns>
    /// <param name='rolledNumber'>
    /// Rolled number.
    /// </param>
    public bool CanMove (int rolledNumber)
    {
        // Returns true as soon as any one plane can use the roll.
        foreach (PlaneController planeController in planes) {
            if (planeController.CanMove (rolledNumber)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks the has finished.
    /// </summary>
    /// <returns>
    /// <c>true</c>, if all the planes have reached destination, <c>false</c> otherwise.
    /// </returns>
    public bool CheckHasFinished ()
    {
        // Also updates isFinished as a side effect; an empty plane list counts as finished.
        foreach (PlaneController planeController in planes) {
            if (!planeController.hasReachedDestination) {
                isFinished = false;
                return false;
            }
        }
        isFinished = true;
        return true;
    }

    public PlaneController GetSuitablePlaneToMove (int rolledNumber)
    {
        // Uses the difficulty currently set in the shared game utility.
        return GetSuitablePlaneToMove (rolledNumber, gameUtil.difficulty);
    }
    
    /// <summary>
    /// Gets the suitable plane to move.
    /// </summary>
    /// <returns>
    /// The suitable plane to move.
    /// </returns>
    /// <param name='rolledNumber'>
    /// Rolled number.
    /// </param>
    public PlaneController GetSuitablePlaneToMove (int rolledNumber, Difficulty difficulty)
    {
        // On easy, a take-off roll launches the first plane in list order that has neither taken
        // off nor finished. Otherwise, or if no such plane waits, a random airborne plane moves,
        // and null is returned when neither kind exists.
        if (difficulty == Difficulty.EASY) {
            // Take off
            if (gameUtil.IsTakeOffNum (rolledNumber)) {
                // If it hasn't taken off, take it off first
                foreach (PlaneController planeController in planes) {
                    if (!planeController.hasTakenOff && !planeController.hasReachedDestination) {
                        return GetTopestPlane (planeController);
                    }
                }
            }

            // Move on
            List<PlaneController> takenOffPlanes = new List<PlaneController> ();
            foreach (PlaneController planeController in planes) {
                if (planeController.hasTakenOff && !planeController.hasReachedDestination) {
                    takenOffPlanes.Add (planeController);
                }
            }
            if (takenOffPlanes.Count > 0) {
                // Integer Range excludes its upper bound, so every airborne plane has an equal
                // chance.
                return GetTopestPlane (takenOffPlanes [UnityEngine.Random.Range (0, takenOffPlanes.Count)]);
            }
        } else {
            int tmpStepsCanMove;
            bool tmpCanReachDestination;
            int tmpEatenNumber;
            foreach (PlaneController planeController in planes) {
                // Other levels score every plane. GetLandIndexAfterMoving runs before the three
                // fields below are read.
                planeController.GetLandIndexAfterMoving (rolledNumber);
                tmpStepsCanMove = planeController.stepsCanMove;
                tmpCanReachDestination = planeController.willReachDestination;
                tmpEatenNumber = planeController.eatenPlaneCount;
                // Scores restart from 0 on each call. Normal example: an airborne plane that
                // reaches home (+10), eats one plane (+4) and moves 6 steps (+5) totals 5 + 10 + 4
                // + 5 = 24. Reaching home on hard is worth +20 instead.
                planeController.score = 0;
                // Check if the plane is suitable to be moved
                // Move
                if (planeController.hasTakenOff && !planeController.hasReachedDestination) {
                    // Move if there is a plane on the way
                    planeController.score += 5;
                    
                    // Move if can reach the destination
                    if (tmpCanReachDestination) {
                        if (difficulty == Difficulty.NORMAL) {
                            planeController.score += 10;
                        } else {
                            planeController.score += 20;
                        }
                    }

                    // Move if eating is guaranteed
                    if (tmpEatenNumber > 0) {
                        // Normal adds 4 per eaten plane up to four, so eating 2 gives 8. Hard
                        // gives 20 for the first and 10 for each further one, so eating 3 gives
                        // 40.
                        if (difficulty == Difficulty.NORMAL) {
                            if (tmpEatenNumber > 0) {
                                planeController.score += 4;
                            }
                            if (tmpEatenNumber > 1) {
                                planeController.score += 4;
                            }
                            if (tmpEatenNumber > 2) {
                                planeController.score += 4;
                            }
                            if (tmpEatenNumber > 3) {
                                planeController.score += 4;
                            }
                        } else {
                            if (tmpEatenNumber > 0) {
                                planeController.score += 20;
                            }
                            if (tmpEatenNumber > 1) {
                                planeController.score += 10;
                            }
                            if (tmpEatenNumber > 2) {
                                planeController.score += 10;
                            }
                            if (tmpEatenNumber > 3) {
                                planeController.score += 10;
                            }
                        }
                    }

                    // Moving for safety
                    if (difficulty == Difficulty.NORMAL) {
                        // Normal adds 5 for any move of 5 or more steps. Hard adds 5 for 7 to 8
                        // steps, 10 for 9 to 10 and 20 above 10, and nothing below 7.
                        if (tmpStepsCanMove >= 5) {
                            planeController.score += 5;
                        }
                    } else {
                        if (tmpStepsCanMove >= 7 && tmpStepsCanMove <= 8) {
                            planeController.score += 5;
                        }
                        if (tmpStepsCanMove >= 9 && tmpStepsCanMove <= 10) {
                            planeController.score += 10;
                        }
                        if (tmpStepsCanMove > 10) {
                            planeController.score += 20;
                        }
                    }

                    // Check decoy situations
                    int curSteps = planeController.GetRemainingStepsToWin ();
                    // A plane 1, 2, 4 or 5 steps from winning that this roll does not bring home
                    // has its score so far replaced by 1. On normal that value is final, so such a
                    // plane moves only when every other plane scores 0.
                    if (!tmpCanReachDestination && curSteps >= 1 && curSteps <= 5 && curSteps != 3) {
                        planeController.score = 1;
                    }
                    
                    // Some instructions for HARD level
                    if (difficulty == Difficulty.HARD) {
                        // 1. Should reach destination ASAP
                        if (curSteps >= 6 && curSteps <= 15) {
                            // Hard adds 10 for planes 6 to 15 steps from winning, and another 10
                            // for a plane exactly 3 away that this roll does not finish.
                            planeController.score
                                += 10;
                        }
                        // 1-1: Move for reaching destination in the next step
                        if (!tmpCanReachDestination && curSteps == 3) {
                            planeController.score += 10;
                        }
                        // 2. Move for defense
                        // 2-1: Lower the score when the plane is 39-44 steps away from destination
                        if (curSteps >= 39
                            && curSteps <= 44) {
                            // Planes 39 to 44 steps out lose 3, floored at 1 so they stay
                            // eligible.
                            planeController.score -= 3;
                            if (planeController.score <= 0) {
                                planeController.score = 1;
                            }
                        }
                        // 2-2: Avoid landing within 6 steps ahead of an enemy
                        if (planeController.currentLandIndex <= 51) {
                            foreach (Player tmpPlayer in gameUtil.players) {
                                if (tmpPlayer != this) {
                                    foreach (PlaneController tmpEnemyPlane in tmpPlayer.planes) {
                                        if (tmpEnemyPlane.currentLandIndex < 52) {
                                            int myPos = planeController.currentLandIndex + 1;
                                            int enemyPos = tmpEnemyPlane.currentLandIndex + 1;
                                            if (myPos < enemyPos) {
                                                if (myPos + planeController.stepsCanMove > enemyPos && myPos + planeController.stepsCanMove <= enemyPos + 6) {
                                                    planeController.score -= 3;
                                                    if (planeController.score <= 0) {
                                                        planeController.score = 1;
                                                    }
                                                }
                                            } else {
                                                enemyPos += 52;
                                                if (myPos + planeController.stepsCanMove > enemyPos && myPos + planeController.stepsCanMove <= enemyPos + 6) {
                                                    planeController.score -= 3;
                                                    if (planeController.score <= 0) {
                                                        planeController.score = 1;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // 2-3: Move when an enemy is close behind
                        if (planeController.currentLandIndex <= 51) {
                            // Each enemy plane on the loop 0 to 6 steps behind, same land
                            // included, adds 13, and one 7 to 9 behind adds 2. Example: mine on
                            // land 3 (pos 4), enemy on land 50 (pos 51); 4 - 51 is negative, so
                            // mine becomes 56 and the gap of 5 earns 13.
                            foreach (Player tmpPlayer in gameUtil.players) {
                                if (tmpPlayer != this) {
                                    foreach (PlaneController tmpEnemyPlane in tmpPlayer.planes) {
                                        if (tmpEnemyPlane.currentLandIndex < 52) {
                                            int myPos = planeController.currentLandIndex + 1;
                                            int enemyPos = tmpEnemyPlane.currentLandIndex + 1;
                                            if (myPos - enemyPos < 0) {
                                                myPos += 52;
                                            }
                                            if (myPos - enemyPos <= 6) {
                                                planeController.score += 13;
                                            }
                                            if (myPos - enemyPos > 6 && myPos - enemyPos <= 9) {
                                                planeController.score += 2;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }


                // Take off when rolled 2 or 6
                if (gameUtil.IsTakeOffNum (rolledNumber) && !planeController.hasTakenOff && !planeController.hasReachedDestination) {
                    // On any non-easy level a take-off roll gives a plane not yet launched 6, or
                    // 11 when the roll is 2.
                    if (rolledNumber == 2) {
                        planeController.score += 5;
                    }
                    planeController.score += 6;
                }
            }
            int maxScore = 0;
            PlaneController planeToBeMoved = null;
            foreach (PlaneController planeController in planes) {
                // On other rolls unlaunched planes are zeroed so they can never be picked, and any
                // negative score is raised to 1.
                if (!gameUtil.IsTakeOffNum (rolledNumber) && !planeController.hasTakenOff && !planeController.hasReachedDestination) {
                    // Do NOT move if it cannot take off (not rolled 2 or 6)
                    planeController.score = 0;
                }
                
                if (planeController.score < 0) {
                    planeController.score = 1;
                }
                
                // maxScore starts at 0 and the comparison is strict. Zero-scored planes are never
                // chosen, ties go to the earlier plane in the list, and null is returned when
                // every plane scores 0.
                if (!planeController.hasReachedDestination && planeController.score > maxScore) {
                    planeToBeMoved = planeController;
                    maxScore = planeController.score;
                }
            }
            return planeToBeMoved == null ? null : GetTopestPlane (planeToBeMoved);
        }
        return null;
    }

    /// <summary>
    /// Gets the topest plane if there are more than 1 planes on the land.
    /// </summary>
    /// <returns>
    /// The topest plane.
    /// </returns>
    /// <param name='oriPlane'>
    /// Original plane.
    /// </param>
    private PlaneController GetTopestPlane (PlaneController oriPlane)
    {
        // When two or more planes share the land, the one with the smallest z position is
        // returned, starting from the first in the land's list. Otherwise the given plane itself
        // is returned.
        PlaneController result = oriPlane;
        List<PlaneController> planes = landUtil.GetPlanesOnLand (oriPlane.currentLandIndex);
        if (planes != null && planes.Count > 1) {
            result = planes [0];
            foreach (PlaneController plane in planes) {
                if (plane != null && result != null) {
                    if (plane.transform.position.z < result.transform.position.z) {
                        result = plane;
                    }
                }
            }
        }
        return result;
    }
    
    public void AddFinishedTimes ()
    {
        // Reads the stored total, adds one, saves it and reports the new total as a Game Center
        // score.
        int finishedTimes = PlayerPrefs.GetInt (PrefName.FinishedTimes, 0) + 1;
        PlayerPrefs.SetInt (PrefName.FinishedTimes, finishedTimes);
        GameCenterBinding.reportScore (finishedTimes, gameUtil.GetLeaderBoardId ("number_of_games_played"));
    }
    
    public void OMAddWinCount ()
    {
        // Each online tally starts from the stored value rather than the field, then overwrites
        // the field with the new total. Wins are reported to a leaderboard, while losses and draws
        // are only stored.
        winCount = PlayerPrefs.GetInt (PrefName.OMPlayerWinTimes, 0) + 1;
        PlayerPrefs.SetInt (PrefName.OMPlayerWinTimes, winCount);
        GameCenterBinding.reportScore (winCount, gameUtil.GetLeaderBoardId ("online_win_count"));
    }

    public void OMAddLossCount ()
    {
        lossCount = PlayerPrefs.GetInt (PrefName.OMPlayerLossTimes, 0) + 1;
        PlayerPrefs.SetInt (PrefName.OMPlayerLossTimes, lossCount);
    }

    public void OMAddDrawCount ()
    {
        drawCount = PlayerPrefs.GetInt (PrefName.OMPlayerDrawTimes, 0) + 1;
        PlayerPrefs.SetInt (PrefName.OMPlayerDrawTimes, drawCount);
    }
    
    public void OMAddCrashedPlanesCount (int crashedCount)
    {
        // Adds crashedCount rather than one, so a stored 7 plus 2 gives 9, which is saved and
        // reported as the new total.
        planesCrashedCount = PlayerPrefs.GetInt (PrefName.OMCRASHED_PLANE_COUNT, 0) + crashedCount;
        PlayerPrefs.SetInt (PrefName.OMCRASHED_PLANE_COUNT, planesCrashedCount);
        GameCenterBinding.reportScore (planesCrashedCount, gameUtil.GetLeaderBoardId ("number_of_eaten_pieces"));
    }

    public void OMAddBeingCrashedPlanesCount (int crashedCount)
    {
        planesBeingCrashedCount = PlayerPrefs.GetInt (PrefName.OMBEING_CRASHEDN_PLANE_COUNT, 0) + crashedCount;
        PlayerPrefs.SetInt (PrefName.OMBEING_CRASHEDN_PLANE_COUNT, planesBeingCrashedCount);
        GameCenterBinding.reportScore (planesBeingCrashedCount, gameUtil.GetLeaderBoardId ("number_of_pieces_being_eaten"));
    }
    
}
