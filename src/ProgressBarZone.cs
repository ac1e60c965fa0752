/*
 * Colours one zone's floor tiles by a progress fraction, labels the zone, shows the boss icon when
 * asked, and returns the last completed tile's position, or the zone's own position if no tile is
 * complete.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarZone : MonoBehaviour {

  private const string ZONE = "ZONE";
  private const string ZONE_FORMAT = "{0} {1}";

  [SerializeField]
  private Color completedColor;
  [SerializeField]
  private Color incompletedColor;

  [SerializeField]
  private Image[] floor;
  [SerializeField]
  private Image boss;

  [SerializeField]
  private Text zoneLabel;

  public Vector3 SetData(int zoneNbr, float progress, bool withBoss) {

    Vector3 lastPosition = transform.position;

    boss.enabled = withBoss;
    zoneLabel.text = string.Format(ZONE_FORMAT, TaldeDex.Services.GetInstance().GetI18NSupport().LocalizeString(ZONE), zoneNbr.ToString("0"));

    for (int i=0; i<floor.Length; i++) {
      // With 4 tiles and progress 0.5, tiles 0 and 1 (0 and 0.25) are complete, but tile 2 (0.5)
      // is not.
      if((float)i / (float)floor.Length < progress) {
        floor[i].color = completedColor;
        lastPosition = floor[i].transform.position;
      } else
        floor[i].color = incompletedColor;
    }
    zoneLabel.color = floor[0].color;

    return lastPosition;
  }
}
