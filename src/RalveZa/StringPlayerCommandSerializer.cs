/*
 * Turns player commands into text. Each command becomes a bracketed, comma-separated record that
 * starts with a type tag, and the records of a list are joined with '#'. Commands that move or act
 * share a prefix made of the selected unit uid, the path length and the path tile uids. Super
 * power commands share a prefix of building uid and component id. An unknown command type is
 * logged and yields null.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace RalveZa
{
    public class StringPlayerCommandSerializer : IPlayerCommandSerializer<string>
    {
        public const string LATEST_VERSION_KEY   = "turn_actions_version";
        public const int    LATEST_VERSION_VALUE = 1;

        public string SerializeCommandList(List<IPlayerCommand> commandList)
        {
            List<IPlayerCommand> normalizedCommandList = GetSerializableCommandList(commandList);

            string result = SerializeList(normalizedCommandList);

            return result;
        }

        /// <summary>
        /// A null input becomes an empty list, so it serializes to an empty string. An empty list
        /// is returned as is, and any other list is copied into a new list before serializing.
        /// </summary>
        List<IPlayerCommand> GetSerializableCommandList(List<IPlayerCommand> originalList)
        {
            if (originalList == null)
            {
                return new List<IPlayerCommand>();
            }

            if (originalList.Count == 0)
            {
                return originalList;
            }

            List<IPlayerCommand> result = new List<IPlayerCommand>(originalList);

            return result;
        }

        string SerializeList(List<IPlayerCommand> commandList)
        {
            StringBuilder sb         = new StringBuilder();

            for (int i = 0; i < commandList.Count; i++)
            {
                IPlayerCommand pc = commandList[i];
                // StringBuilder appends nothing for a null record, but the separators around it
                // are still written, so a list a, unknown, c gives "a##c".
                sb.Append(SerializeCommand(pc));

                // The separator goes only between records, never after the last one, so three
                // commands give "a#b#c".
                if (i < commandList.Count - 1)
                {
                    sb.Append("#");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The type checks run in order and the first matching branch wins, so a command type that
        /// derives from one tested earlier is written with that earlier branch's format.
        /// </summary>
        public string SerializeCommand(IPlayerCommand serializedCommand)
        {
            if (serializedCommand is WaitUnitPlayerCommand)
            {
                string moveOrActPart = GetMoveOrActPart((WaitUnitPlayerCommand)serializedCommand);

                return "[wait," + moveOrActPart + "]";
            }
            else if (serializedCommand is AttackUnitPlayerCommand)
            {
                AttackUnitPlayerCommand cmd = (AttackUnitPlayerCommand)serializedCommand;

                // The move prefix ends with a comma, so the component id follows directly. Unit 5
                // with path 3,4, component 2, tile 9 and targets 7 and 8 gives
                // "[attack,5,2,3,4,2,9,2,7,8,]".
                string moveOrActPart        = GetMoveOrActPart(cmd);
                string overrideUnitPartStr  = string.Empty;
                // Each target uid is followed by a comma, and the target count is written first so
                // a reader knows how many uids follow.
                foreach (int targetUnitPos in cmd.targetUnitUids)
                {
                    overrideUnitPartStr += targetUnitPos + ",";
                }
                int    overrideTilePart     = cmd.targetTileUid;

                return "[attack,"
                       + moveOrActPart
                       + cmd.attackComponentId
                       + ","
                       + overrideTilePart
                       + ","
                       + cmd.targetUnitUids.Count
                       + ","
                       + overrideUnitPartStr
                       + "]";
            }
            else if (serializedCommand is LoadUnitPlayerCommand)
            {
                LoadUnitPlayerCommand cmd         = (LoadUnitPlayerCommand)serializedCommand;
                string                moveOrActPart = GetMoveOrActPart(cmd);

                // No comma is added before the loader uid because the move prefix already ends
                // with one.
                return "[load,"
                       + moveOrActPart
                       + cmd.loaderUnitUid
                       + "]";
            }
            else if (serializedCommand is UnloadUnitPlayerCommand)
            {
                UnloadUnitPlayerCommand cmd         = (UnloadUnitPlayerCommand)serializedCommand;
                string                  moveOrActPart = GetMoveOrActPart(cmd);

                return "[unload,"
                       + moveOrActPart
                       + cmd.unloadedUnitUid
                       + ","
                       + cmd.unloadLocationUid
                       + "]";
            }
            else if (serializedCommand is CreateUnitPlayerCommand)
            {
                CreateUnitPlayerCommand pc = (CreateUnitPlayerCommand)serializedCommand;

                // The two bool fields are written through bool.ToString, so they appear as "True"
                // or "False".
                return "[create,"
                       + pc.unitVoId
                       + ","
                       + pc.unitSkinId
                       + ","
                       + pc.tileSelectedUid
                       + ","
                       + pc.isNewlyDeploying
                       + ","
                       + pc.executeRemote
                       + ","
                       + pc.createdUnitUid
                       + "]";
            }
            else if (serializedCommand is EndTurnPlayerCommand)
            {
                return "[end,]";
            }
            else if (serializedCommand is GameOverPlayerCommand)
            {
                GameOverPlayerCommand cmd = (GameOverPlayerCommand)serializedCommand;

                // The reason is written as its integer value, so the numbering of the enum members
                // decides the text.
                return "[gameover,"
                        + cmd.winnerId
                        + ","
                        + (int)cmd.reason
                        + "]";
            }
            else if (serializedCommand is SuperPowerHqLaserPlayerCommand)
            {
                SuperPowerHqLaserPlayerCommand cmd = (SuperPowerHqLaserPlayerCommand)serializedCommand;

                string superPowerPart = GetSuperPowerPart(cmd);

                return "[hqlaser,"
                        + superPowerPart
                        + "]";
            }
            else if (serializedCommand is SuperPowerInspirePlayerCommand)
            {
                SuperPowerInspirePlayerCommand cmd = (SuperPowerInspirePlayerCommand)serializedCommand;

                string superPowerPart = GetSuperPowerPart(cmd);

                // Unlike the other tags, this one is followed by a space before the super power
                // prefix.
                return "[inspire, "
                       + superPowerPart
                       + ","
                       + cmd.selectedUnitUid
                       + ",]"; // extraData is empty
            }
			else if (serializedCommand is SendGenericStringSignalPlayerCommand)
			{
				SendGenericStringSignalPlayerCommand cmd = (SendGenericStringSignalPlayerCommand)serializedCommand;
				
				return "[signal,"
					+ cmd.genericString
						+ "]";
			}
            else if (serializedCommand is SuperPowerTeleportPlayerCommand)
            {
                SuperPowerTeleportPlayerCommand cmd = (SuperPowerTeleportPlayerCommand)serializedCommand;

                string superPowerPart  = GetSuperPowerPart(cmd);
                int    overrideUnitPart   = cmd.unitUid;
                int    overrideTilePart = cmd.targetTileUid;

                // A comma and a space separate the unit uid from the tile uid.
                return "[teleport,"
                       + superPowerPart
                       + ","
                       + overrideUnitPart
                       + ", "
                       + overrideTilePart
                       + "]";
            }
            else if (serializedCommand is SuperPowerBombPlayerCommand)
            {
                SuperPowerBombPlayerCommand cmd = (SuperPowerBombPlayerCommand)serializedCommand;

                string superPowerPart = GetSuperPowerPart(cmd);
                int    overrideTilePart = cmd.targetTileUid;

                return "[bomb,"
                       + superPowerPart
                       + ","
                       + overrideTilePart
                       + "]";
            }
            else
            {
                BattleCoreLogger.Error("Do not know how to serialize : " + serializedCommand);
            }

            return null;
        }

        /// <summary>
        /// Builds "&lt;selectedUnitUid&gt;,&lt;pathLength&gt;," followed by each path uid and a
        /// comma. A null path counts as length 0, so unit 5 with no path gives "5,0,".
        /// </summary>
        string GetMoveOrActPart(BaseMoveOrActUnitPlayerCommand moveOrActCmd)
        {
            string movePart     = string.Empty;
            int    movePathLen = 0;

            if (moveOrActCmd.pathUids != null)
            {
                foreach (int position in moveOrActCmd.pathUids)
                {
                    movePart += position + ",";
                }

                movePathLen = moveOrActCmd.pathUids.Count;
            }

            return moveOrActCmd.selectedUnitUid + "," + movePathLen + "," + movePart;
        }

        string GetSuperPowerPart(BaseSuperPowerPlayerCommand superPowerCmd)
        {
            // Unlike the move prefix, this one has no trailing comma, so each caller adds its own
            // separator after it.
            return superPowerCmd.buildingUid + "," + superPowerCmd.superPowerComponentId;
        }
    }
}
