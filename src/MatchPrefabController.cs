/*
 * Loads four billboard prefabs from Resources the first time each property is read and caches them
 * in private fields, so later reads return the stored object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchPrefabController : MonoBehaviour
	{

		private GameObject cashFlying;
		private GameObject coinsFlying;
		private GameObject trophysFlying;
		private GameObject managerPointsFlying;

		public GameObject CashFlying
		{
			get
			{
				// Loads only while the field is null, so a lookup that found nothing is tried
				// again on the next read.
				if (cashFlying == null)
				{
					cashFlying = Resources.Load<GameObject>("CashFlyingBillboard");
				}
				return cashFlying;
			}
		}
		public GameObject CoinsFlying
		{
			get
			{
				if (coinsFlying == null)
				{
					coinsFlying = Resources.Load<GameObject>("CoinsFlyingBillboard");
				}
				return coinsFlying;
			}
		}

		public GameObject TrophysFlying
		{
			get
			{
				if (trophysFlying == null)
				{
					trophysFlying = Resources.Load<GameObject>("TrophyFlyingBillboard");
				}
				return trophysFlying;
			}
		}

		public GameObject ManagerPointsFlying
		{
			get
			{
				if (managerPointsFlying == null)
				{
					managerPointsFlying = Resources.Load<GameObject>("ManagerLevelBillboard");
				}
				return managerPointsFlying;
			}
		}

	}
