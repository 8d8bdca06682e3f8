/*
 * Debug logging that checks how much each single collected object adds to the katamari volume.
 * OnStartOfUpdate snapshots volume, diameter and attached count. OnCollectedObject logs and counts
 * each catch. OnEndOfUpdate compares the volume gain ratio against SizeCalc's expected multiplier,
 * so the three calls must bracket one update in that order.
 */
using System;
using UnityEngine;

class SizeLogger
{
    // Debugging
    public static void OnCollectedObject(AttachableProp prop)
    {
        PModDebug.AppendRecord("collected-objects.log", gWork.katamariVolume[0], gWork.katamariDiameter[0], prop.f32Volume, prop.s32KataCatchDiameter,
            prop.monoControlIndex, prop.u16MonoNameIdx);
        lastCollectedNameIdx = prop.u16MonoNameIdx;
        objsCollectedInFrame++;
        collectedObjVol = prop.f32Volume;
    }
    public static void OnStartOfUpdate()
    {
        if (gWork.katamariVolume == null) return; // called at start of mission setup
        volBeforeUpdate = gWork.katamariVolume[0];
        diamBeforeUpdate = gWork.katamariDiameter[0];
        objsCollectedInFrame = 0;
        objCountBeforeUpdate = gameplay.AttachedObjCount();
    }
    public static void OnEndOfUpdate()
    {
        if (gWork.katamariVolume == null) return; // called at start of mission setup
        // Only frames with exactly one catch and exactly one new attachment are judged, so the
        // volume gain can be tied to that object.
        if (objsCollectedInFrame == 1 && gameplay.AttachedObjCount() == objCountBeforeUpdate + 1)
        {
            float volAfterUpdate = gWork.katamariVolume[0];
            // Example: volume going from 100 to 103 after catching a 4-unit object gives 0.75.
            // Against an expected 0.76 the gap is 0.01, which is under 0.02, so the record goes to
            // the normal log.
            double ratioRecieved = (volAfterUpdate - volBeforeUpdate) / collectedObjVol;
            double ratioExpected = SizeCalc.VolDecayMultiplier(gWork.playMission, diamBeforeUpdate);
            bool isOutlier = Math.Abs(ratioRecieved - ratioExpected) > 0.02;
            var logName = isOutlier ? "outlier-ratios.log" : "normal-ratios.log";
            if (isOutlier) PModDebug.DebugLog("outlier collected: " + lastCollectedNameIdx);
            PModDebug.AppendRecord(logName, lastCollectedNameIdx, gWork.playMission, gWork.playArea, diamBeforeUpdate, ratioRecieved, ratioExpected);
        }
    }

    private static GlobalManager gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
    private static GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
    private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
    public static int lastCollectedNameIdx = 0;
    public static float volBeforeUpdate = 0f;
    public static float diamBeforeUpdate = 0f;
    public static int objCountBeforeUpdate = 0;
    public static int objsCollectedInFrame = 0;
    public static float collectedObjVol = 0f;
}
