/*
 * A start parameter carrying two flags, runCoinFx and runDiamondFx, which the constructor stores
 * as given.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Common.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
	public class GameplayStartParam : StartParameter
	{
		public bool runCoinFx;
		public bool runDiamondFx;
		
		public GameplayStartParam(bool runCoinFx, bool runDiamondFx)
		{
			this.runCoinFx = runCoinFx;
			this.runDiamondFx = runDiamondFx;
		}
	}
}
