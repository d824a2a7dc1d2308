/*
 * Manages energy diamonds on the map. A batch of DiamondsLimit is scattered within the camera view
 * when no save exists, or when the map is empty and TimeInterval seconds have passed since the
 * stored timestamp. Tapping a diamond adds energy to the pet, stops tracking it and persists the
 * state, and the diamond then flies to MoveTarget and destroys itself. The count, the timestamp
 * and the local positions are stored as JSON in PlayerPrefs under a per-user key, and Start
 * restores them so saved diamonds reappear where they were.
 */
using games.BattleForNiria.Client.Networking;
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MapEnergyBonusController : MonoBehaviour
{

    public GameObject MoveTarget;
    public Camera Camera;
    public GameObject DiamondPrefab;

    public float MovingTime = 0.7f;

    public string Easing = "EaseOutQuad";
    /// <summary>
    /// Compared with TotalSeconds: 86400 is 24 × 60 × 60.
    /// </summary>
    public int TimeInterval = 86400; // Day
    public int EnergyBonusFromDiamond = 3;

    private const int DiamondsLimit = 5;
    /// <summary>
    /// Kept in step with diamondsOnMap by hand; SaveStats stores this value, not the list length.
    /// </summary>
    private int DiamondCountOnMap;
    private DateTime lastDropTimestamp;

    private float screenWidth;
    private float screenHeight;
    private float pixelScale;

    private float diamondWidth;
    private float diamondHeight;

    private List<MapEnergyDiamond> diamondsOnMap = new List<MapEnergyDiamond>();

    #region Static

    public static MapEnergyBonusInfo MapEnergyBonusInfo { get; set; }

    #endregion

    #region Public

    /// <summary>
    /// The timestamp resets on every tap, so the next batch comes TimeInterval after the last
    /// diamond was taken, not after it dropped. A diamond already taken, still flying out, gives
    /// nothing.
    /// </summary>
    public void ClickOnDiamond(MapEnergyDiamond Diamond)
    {
        if (!diamondsOnMap.Contains(Diamond))
        {
            return;
        }

        Game.MyPet.Energy += EnergyBonusFromDiamond;

        diamondsOnMap.Remove(Diamond);
        DiamondCountOnMap--;
        lastDropTimestamp = DateTime.UtcNow;

        // Saving after the removal keeps the taken diamond out of the stored positions.
        SaveStats();

        TextHint.ShowHint("+" + EnergyBonusFromDiamond, Diamond.gameObject.transform.position, HintType.Energy, false);
        // When the tween completes, iTween calls DestroyDiamond on the diamond object itself; z is
        // flattened to 0.
        iTween.MoveTo(Diamond.gameObject, iTween.Hash("position", new Vector3(MoveTarget.transform.position.x, MoveTarget.transform.position.y, 0), "time", MovingTime, "oncomplete", "DestroyDiamond", "oncompletetarget", Diamond.gameObject, "easetype", Easing));
    }

    #endregion

    #region Private

    private void Initialize()
    {
        pixelScale = UIManager.instance.rayCamera.orthographicSize / Screen.height * 2;
        screenWidth = Screen.width * pixelScale;
        screenHeight = UIManager.instance.rayCamera.orthographicSize * 2;

        var diamond = DiamondPrefab.GetComponent<MapEnergyDiamond>();

        diamondWidth = diamond.width;
        diamondHeight = diamond.height;

        diamondsOnMap.Clear();
    }

    // Use this for initialization
    void Start()
    {
        // The fresh instance is used only when LoadStats finds no saved key; otherwise it is
        // replaced.
        MapEnergyBonusInfo = new MapEnergyBonusInfo();
        Initialize();

        if (!LoadStats())
        {
            lastDropTimestamp = DateTime.UtcNow;

            DiamondCountOnMap = DiamondsLimit;
            DropDiamondsOnMap(DiamondCountOnMap);
            SaveStats();
        }
        else
        {
            lastDropTimestamp = MapEnergyBonusInfo.LastDrop;

            // While any saved diamonds remain, the timestamp is not checked and no new batch
            // drops.
            if (MapEnergyBonusInfo.DiamondsCount > 0)
            {
                DiamondCountOnMap = MapEnergyBonusInfo.DiamondsCount;
                // The saved position list must hold at least DiamondsCount entries, because the
                // loop indexes it directly.
                DropDiamondsOnMap(MapEnergyBonusInfo.DiamondsCount, MapEnergyBonusInfo.DiamondsPos);
                SaveStats();
            }

            // Example: the last diamond was taken 23 hours ago, so nothing drops; at 25 hours a
            // full batch of 5 appears.
            if (MapEnergyBonusInfo.DiamondsCount == 0)
            {
                TimeSpan timeFromLastDrop = DateTime.UtcNow - lastDropTimestamp;
                if (timeFromLastDrop.TotalSeconds >= TimeInterval)
                {
                    lastDropTimestamp = DateTime.UtcNow;

                    DiamondCountOnMap = DiamondsLimit;
                    DropDiamondsOnMap(DiamondCountOnMap);
                    SaveStats();
                }
            }
        }
    }

    private Vector3 GetRamdomPositionForDiamond()
    {
        // Keeps the diamond's whole body inside the view. With screenWidth 1024 and diamondWidth
        // 64, x falls in [-480, 480]. The result is applied as a local position.
        float x = UnityEngine.Random.Range(-1 * ((screenWidth / 2) - (diamondWidth / 2)), (screenWidth / 2) - (diamondWidth / 2));
        float y = UnityEngine.Random.Range(-1 * ((screenHeight / 2) - (diamondHeight / 2)), (screenHeight / 2) - (diamondHeight / 2));
        float z = 0;

        return new Vector3(x, y, z);
    }

    private Vector3 CorrectCrossDiamonds(Vector3 diamondPos)
    {
        // Returns the position unchanged.
        return diamondPos;
    }

    private MapEnergyDiamond CreateDiamond()
    {
        Vector3 pos = CorrectCrossDiamonds(GetRamdomPositionForDiamond());
        return CreateDiamond(pos);
    }

    private MapEnergyDiamond CreateDiamond(Vector3 pos)
    {
        var copy = (GameObject)Instantiate(DiamondPrefab);

        MapEnergyDiamond diamond = copy.GetComponent<MapEnergyDiamond>();
        // Diamonds are children of this controller, so their local positions are the ones that are
        // saved and restored.
        diamond.transform.parent = transform;
        diamond.transform.localPosition = pos;
        diamond.renderCamera = Camera;
        // The back reference lets the diamond's Click reach ClickOnDiamond.
        diamond.MapEnergyBonusController = this;

        return diamond;
    }

    private void DropDiamondsOnMap(int count)
    {
        for (int i = 0; i < count; i++)
        {
            diamondsOnMap.Add(CreateDiamond());
        }
    }

    private void DropDiamondsOnMap(int count, List<ObjectPos> positions)
    {
        for (int i = 0; i < count; i++)
        {
            // Saved positions are local to this object, as they are applied here.
            Vector3 pos = new Vector3(positions[i].x, positions[i].y, positions[i].z);

            diamondsOnMap.Add(CreateDiamond(pos));
        }
    }

    private bool LoadStats()
    {
        // The key includes the user ID, so each user on a device keeps separate diamond state.
        if (PlayerPrefs.HasKey("MapDiamondsLastDrop_" + Game.UserInfo.ID))
        {
            MapEnergyBonusInfo = JsonReader.Deserialize<MapEnergyBonusInfo>(PlayerPrefs.GetString("MapDiamondsLastDrop_" + Game.UserInfo.ID, "null"));
            return true;
        }

        return false;
    }

    private void SaveStats()
    {
        MapEnergyBonusInfo.DiamondsCount = DiamondCountOnMap;
        MapEnergyBonusInfo.LastDrop = lastDropTimestamp;

        // Positions are rebuilt from the live list on every save.
        MapEnergyBonusInfo.DiamondsPos.Clear();
        foreach (var item in diamondsOnMap)
        {
            ObjectPos data = new ObjectPos();
            data.x = item.gameObject.transform.localPosition.x;
            data.y = item.gameObject.transform.localPosition.y;
            data.z = item.gameObject.transform.localPosition.z;
            MapEnergyBonusInfo.DiamondsPos.Add(data);
        }

        var output = new StringBuilder();
        using (var writer = new JsonWriter(output))
        {
            writer.Settings.DateTimeSerializer = new JsonFx.Json.WriteDelegate<DateTime>(SerializeDateTime);
            writer.Write(MapEnergyBonusInfo);
        }

        PlayerPrefs.SetString("MapDiamondsLastDrop_" + Game.UserInfo.ID, output.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes the round-trip "o" format. Local times are converted to UTC first, so they end in Z
    /// like UTC values, and unspecified kinds are written as they are, with no offset.
    /// </summary>
    static void SerializeDateTime(JsonFx.Json.JsonWriter writer, DateTime value)
    {
		switch (value.Kind)
		{
			case DateTimeKind.Utc:
				break;
			case DateTimeKind.Local:
				value = value.ToUniversalTime();  // do this before calling format
				break;
			default:
				writer.Write(string.Format("{0:o}", value));
				return;
		}
		writer.Write(string.Format("{0:o}", value));
    }

    #endregion

}
