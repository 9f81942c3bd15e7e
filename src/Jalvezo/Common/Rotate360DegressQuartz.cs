/*
 * Moves the same rotation in discrete ticks instead of every frame. There are Hz ticks per second,
 * and each tick advances one step of Hz × SecPerOneRotation.
 */
using UnityEngine;

namespace Jalvezo.Common
{

public class Rotate360DegressQuartz : Rotate360Degress
{
    public int Hz;
    float secPerCycle;
    int maxCycleCount;
    int cycleCount;

    void Awake()
    {
        secPerCycle = 1f / Hz;
        maxCycleCount = Hz * SecPerOneRotation;
        cycleCount = 0;
        Initialize();
    }

    void Update()
    {
        currentSec += Time.deltaTime;
        if (currentSec >= secPerCycle)
        {
            // With Hz 4 and SecPerOneRotation 2 there are 8 steps of 0.25 s each, and the count
            // wraps 7 → 0.
            cycleCount = (cycleCount + 1) % maxCycleCount;
            UpdateView((float)cycleCount / maxCycleCount);
            currentSec = 0f;
        }
    }

}

}
