/*
 * Holds global switches and defaults that other code reads. The static fields are mutable and can
 * change at run time, but DEFAULT_LANGUAGE is a compile-time constant.
 */
using UnityEngine;

public class Config
{
    public const string DEFAULT_LANGUAGE = "";

    public static bool FUSEBOXX_EVENT = true;
    public static bool PRESERVE_RATIO = true;
    public static bool RANDOM_TILE = true;
    public static bool ENABLE_SSL = true;
    public static int DEFAULT_MODE = 3;
    public static int TILE_SIZE = 4;
    public static int TILE_START = 2;
    public static int TILE_END = 4;
    public static float INITIAL_COUNTDOWN = 60;
    public static bool DELTA_DNA_EVENT = true;
    /// <summary>
    /// In test mode initDev uses this as the API URL when it is non-null and non-empty. Otherwise
    /// it falls back to CommonConfig.API_DEV_URL.
    /// </summary>
    public static string API_DEV_URL = "http://test.game.example/index.php?";

    public static bool TEST_MODE = false;
    public static bool LOGO_SHOT = false;
    public static bool OFFLINE_MODE = false;
    public static bool FORCE_HD_RESOLUTION = false;
    public static bool DISABLE_LOG = false;
    public static bool CLEAR_ASSET_BUNDLE = false;
    public static bool CLEAR_PREFERENCE = false;
    /// <summary>
    /// When false, DepthMaskHandle deactivates its own object in Start.
    /// </summary>
    public static bool ENABLE_DEPTH_MASK = false;
}
