/*
 * Turns text into injected player command objects. DeserializeCommandList splits the input on '#'
 * and passes each piece to DeserializeCommand, which reads the name and comma-separated fields of
 * a "[name,f1,f2,...]" piece and builds the matching command. Move-or-act commands first read a
 * shared path prefix through CreateMoveOrActCommand, and super powers read a count and a unit
 * model id through CreateSuperPowerCommand. Both then read their own fields from the index those
 * helpers return. Every command is built through CreatePlayerCommand, so injectionBinder must be
 * set before any call.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using strange.extensions.injector.api;

namespace RalveZa
{
	public class StringPlayerCommandDeserializer : IPlayerCommandDeserializer<string>
	{
		[Inject(BattleCoreInjections.NamedInjections.InjectionBinder)]
		public ICrossContextInjectionBinder injectionBinder { get; set; }

		private static Dictionary<string, int> commandParameters = new Dictionary<string, int>
		{
			{ "wait", 0 }, // First two parameters are skipped: 'unit type and id', 'unit path count'
			{ "attack", 3 },
			{ "load", 1 },
			{ "unload", 2 },
			{ "create", 6 },
			{ "end", 0 },
			{ "hqlaser", 2 },
			{ "bomb", 3},

			{ "teleport", 4 },
			{ "inspire", 3 },
			{ "signal", 1}
		};

		/// <summary>
		/// Pieces that are unknown or do not match come back null and are dropped, so the list can
		/// be shorter than the number of pieces. A trailing '#' yields an empty piece that is
		/// logged and skipped. A parse failure inside any piece throws out of this method, and no
		/// partial list is returned.
		/// </summary>
		public List<IPlayerCommand> DeserializeCommandList(string serializedCommandList)
		{
			if (string.IsNullOrEmpty(serializedCommandList))
			{
				return new List<IPlayerCommand>();
			}

			List<IPlayerCommand> result = new List<IPlayerCommand>();

			string[] individualCommands = serializedCommandList.Split(new char[] { '#' });

			foreach (var individualCommand in individualCommands)
			{
				var playerCommand = DeserializeCommand(individualCommand);
				if (playerCommand != null)
				{
					result.Add(playerCommand);
				}
			}

			return result;
		}

		public IPlayerCommand DeserializeCommand(string serializedCommand)
		{
			// The name is the letters (or commas) up to the first comma, and the rest up to the
			// closing bracket is the field list. If the text does not match, both groups are
			// empty, so the name is empty and the default case logs it and returns null. For
			// "[end,]" the fields are a single empty string.
			Match match = Regex.Match(serializedCommand, @"^\[(?<name>[a-z,A-Z]*?),(?<parameters>.*)\]$");
			string commandName = match.Groups["name"].Value;
			string[] parameters = match.Groups["parameters"].Value.Split(new char[] { ',' });
			switch (commandName)
			{
				case "wait":
					{
						int currentParameterIndex;

						WaitUnitPlayerCommand wuCmd = CreateMoveOrActCommand<WaitUnitPlayerCommand>(parameters, out currentParameterIndex);

						return wuCmd.Init();
					}

				case "attack":
					{
						int currentParameterIndex;

						// Example: "[attack,0,2,5,6,u1,6,1,6]" gives path fields 0 and 2 and the
						// path [5,6], leaving the index at 4. It then reads attacking unit id
						// "u1", attacked tile 6, a target count of 1 and the target tile 6.
						AttackUnitPlayerCommand auCmd = CreateMoveOrActCommand<AttackUnitPlayerCommand>(parameters, out currentParameterIndex);

						string attackingUnitId = parameters[currentParameterIndex++];
						int attackedTileIndex = int.Parse(parameters[currentParameterIndex++]);
						int targetsCount = int.Parse(parameters[currentParameterIndex++]);

						List<int> targetTilesIndeces = new List<int>();
						for (int i = 0; i < targetsCount; i++)
						{
							targetTilesIndeces.Add(int.Parse(parameters[currentParameterIndex++]));
						}

						return auCmd.Init(targetTilesIndeces, attackedTileIndex, attackingUnitId);
					}

				case "load":
					{
						int currentParameterIndex;

						LoadUnitPlayerCommand luCmd = CreateMoveOrActCommand<LoadUnitPlayerCommand>(parameters, out currentParameterIndex);

						// This is the single field after the path, so the index is not advanced.
						int loadedUnitUid = int.Parse(parameters[currentParameterIndex]);

						return luCmd.Init(loadedUnitUid);
					}

				case "unload":
					{
						int currentParameterIndex;

						UnloadUnitPlayerCommand ulCmd = CreateMoveOrActCommand<UnloadUnitPlayerCommand>(parameters, out currentParameterIndex);

						int unloadedUnit = int.Parse(parameters[currentParameterIndex++]);
						int location = int.Parse(parameters[currentParameterIndex]);

						return ulCmd.Init(unloadedUnit, location);
					}

				case "create":
					{
						// Create has no path prefix, so its six fields are read by fixed position.
						// bool.Parse accepts only "true" or "false", in any letter case.
						string unitModelId = parameters[0];
						string ownerPlayerId = parameters[1];
						int tileUid = int.Parse(parameters[2]);
						bool firstOption = bool.Parse(parameters[3]);
						bool secondOption = bool.Parse(parameters[4]);

						CreateUnitPlayerCommand cuCmd = CreatePlayerCommand<CreateUnitPlayerCommand>().Init(unitModelId, ownerPlayerId, tileUid, firstOption, secondOption, false);
						// The created uid is assigned after Init, from the sixth field.
						cuCmd.createdUnitUid = int.Parse(parameters[5]);

						return cuCmd;
					}

				case "end":
					{
						return CreatePlayerCommand<EndTurnPlayerCommand>();
					}

				case "gameover":
					{
						string playerId = parameters[0];
						int reasonValue = int.Parse(parameters[1]);
						// The integer is cast straight to GameOverReason with no range check, so
						// any number is accepted.
						GameOverReason reason = (GameOverReason)reasonValue;

						return CreatePlayerCommand<GameOverPlayerCommand>().Init(playerId, reason);
					}

				case "hqlaser":
					{
						int currentParameterIndex;

						return CreateSuperPowerCommand<SuperPowerHqLaserPlayerCommand>(parameters, out currentParameterIndex);
					}

				case "signal":
					{
						//Since signals can only have one param, we don't keep an extra index
						string signalItemId = parameters[0];

						return CreatePlayerCommand<SendGenericStringSignalPlayerCommand>().Init(signalItemId);
					}

				case "teleport":
					{
						int currentParameterIndex;
						// After the two super power fields, the unit uid and the target tile uid
						// sit at indices 2 and 3.
						SuperPowerTeleportPlayerCommand spPowerTeleportCmd = CreateSuperPowerCommand<SuperPowerTeleportPlayerCommand>(parameters, out currentParameterIndex);

						int unitUid = int.Parse(parameters[currentParameterIndex++]);
						int targetTileUid = int.Parse(parameters[currentParameterIndex]);

						return spPowerTeleportCmd.Init (unitUid, targetTileUid);
					}
				
				case "inspire":
					{
						int currentParameterIndex;
						SuperPowerInspirePlayerCommand spPowerInspireCmd = CreateSuperPowerCommand<SuperPowerInspirePlayerCommand>(parameters, out currentParameterIndex);

						int unitUid = int.Parse(parameters[currentParameterIndex]);

						return spPowerInspireCmd.Init (unitUid);
					}
				
				case "bomb":
					{
						int currentParameterIndex;
						SuperPowerBombPlayerCommand spPowerBombCmd = CreateSuperPowerCommand<SuperPowerBombPlayerCommand>(parameters, out currentParameterIndex);

						int targetTile = int.Parse(parameters[currentParameterIndex]);

						return spPowerBombCmd.Init (targetTile);
					}

				default:
					{
						// Builds log text like "Could not deserialize
						// '<input>(<name>[<count>|f1|f2|])'". The null return is what
						// DeserializeCommandList filters out.
						string message = $"Could not deserialize '{serializedCommand}({commandName}[{parameters.Length}|";
						foreach (var parameter in parameters)
						{
							message += parameter + "|";
						}
						message += "])'";
						BattleCoreLogger.Error($"{message}");
						return null;
					}
			}
		}

		/// <summary>
		/// Create generic IPlayerCommand instance that extends the BaseMoveOrActUnitPlayerCommand.
		/// </summary>
		/// <returns>The move or act command.</returns>
		/// <param name="parameters">Expected parameters array format: [path-serialized, path-count, path-index-1 .. path-index-n]</param>
		/// <typeparam name="TCmd">The generic type parameter that extends BaseMoveOrActUnitPlayerCommand.</typeparam>
		private TCmd CreateMoveOrActCommand<TCmd>(string[] parameters, out int finalIndex) where TCmd : BaseMoveOrActUnitPlayerCommand, new()
		{
			// finalIndex ends just past the path, at 2 plus the second field, and the caller reads
			// its own fields from there. When the second field is 0, no list is built and
			// InitMovement receives null rather than an empty list.
			TCmd cmd = CreatePlayerCommand<TCmd>();
			finalIndex = 0;

			int pathCount = int.Parse(parameters[finalIndex++]);
			int pathLength = int.Parse(parameters[finalIndex++]);

			List<int> path = null;

			if (pathLength > 0)
			{
				path = new List<int>();

				for (int i = 0; i < pathLength; i++)
				{
					path.Add(int.Parse(parameters[finalIndex++]));
				}
			}

			cmd.InitMovement(pathCount, path);
			return cmd;
		}

		private TCmd CreateSuperPowerCommand<TCmd> (string[] parameters, out int finalIndex) where TCmd : BaseSuperPowerPlayerCommand, new()
		{
			//SuperPowers only have on unitModelParameter and unitModelIdParameter
			finalIndex = 0;

			TCmd cmd = CreatePlayerCommand<TCmd>();

			// Fields 0 and 1 hold the count and the unit model id, so finalIndex is always 2 on
			// return.
			int unitCount = int.Parse(parameters[finalIndex++]);

			string unitModelId = parameters[finalIndex++];

			return (TCmd)cmd.InitSuperPower(unitCount, unitModelId);
		}

		protected T CreatePlayerCommand<T>() where T : IPlayerCommand, new()
		{
			// The command is constructed with its parameterless constructor, and the injector
			// fills its [Inject] members before the caller runs Init. Inject's return value is
			// cast back to T.
			return (T)injectionBinder.injector.Inject(new T());
		}
	}
}
