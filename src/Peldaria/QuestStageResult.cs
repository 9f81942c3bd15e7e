/*
 * Stores one ranking entry: a character, a job, a player name and a score. All four are set once
 * by the constructor and cannot be changed from outside.
 */
using Jalvezo.Common;

namespace Peldaria
{
    public class QuestStageResult
    {
        public QuestStageResult(PersonCharacter character, Job job, string playerName, int score)
        {
            Character = character;
            Job = job;
            PlayerName = playerName;
            Score = score;
        }

        public PersonCharacter Character { get; private set; }
        public Job Job { get; private set; }
        public string PlayerName { get; private set; }
        public int Score { get; private set; }
    }
}
