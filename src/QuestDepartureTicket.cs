/*
 * Holds the choices for one quest departure: stage, difficulty, party, helper, comment and boost
 * contents. It reports whether that combination can be used, sums the stone cost of the chosen
 * boosts, and turns its settings into parameters for a multiplayer room.
 */
using System.Linq;
using System.Collections.Generic;
using Peldaria;
using Jalvezo;
using Jalvezo.Common;

public class QuestDepartureTicket
{
    public QuestDepartureTicket(int areaId, int stageId, DifficultyCode difficulty, string offerComment, bool isMulti, List<QuestBoostContent> contents)
    {
        AreaId = areaId;
        StageId = stageId;
        OfferComment = offerComment;
        Difficulty = difficulty;
        IsMulti = isMulti;
        BoostContents = contents;
    }

    public int AreaId { get; private set; }
    public int StageId { get; private set; }
    public DifficultyCode Difficulty { get; private set; }
    public bool IsMulti { get; set; }
    public bool IsPrivate { get; set; }
    public int RoomId { get; set; }
    public PersonBattleParty Party { get; set; }
    public Helper Helper { get; set; }
    public string OfferComment { get; set; }
    public bool IsSpecial { get { return Difficulty == DifficultyCode.special; } }
    public List<QuestBoostContent> BoostContents { get; set; }

    public bool CanUse()
    {
        // A multiplayer ticket with a helper is rejected, while solo tickets are usable with or
        // without one.
        if (IsMulti && Helper != null) return false;
        return true;
    }

    public int CalcBoostConsumeStone()
    {
        // Sums ConsumeStone over every boost. For example, boosts costing 5 and 10 give 15, and an
        // empty list gives 0.
        return BoostContents.Select(c => c.ConsumeStone).Sum();
    }

    public MultiRoomParameter CreateRoomParameter(int roomCode)
    {
        // RoomId, Party and Helper are not passed on, and the roomCode argument is used in place
        // of RoomId.
        return new MultiRoomParameter(roomCode, AreaId, StageId, Difficulty, OfferComment, IsPrivate, BoostContents);
    }
}
