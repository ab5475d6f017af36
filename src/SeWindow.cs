/*
 * Static receiver that SeUtil.GAME_loadToSE hands each filled fixture record.
 */
using UnityEngine;


public class SeWindow {
  public static void setFixtureInfo( SeFixtureInfo.SeFixtureInfoData fixtureInfo ) {
  }
}
