/*
 * Backend contract for syncing a string-keyed collection of MomoStat values.
 */
using System;
using System.Collections.Generic;

public interface IStatsPlatform
{
    void Sync(Dictionary<String, MomoStat> momoStats);
}
