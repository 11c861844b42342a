/*
 * Callback signatures for reporting an audio level and the elapsed recording time in seconds.
 */
using System;
using NSDate = System.DateTime;

namespace Mirilix.Core.Application
{
    public delegate void ReportAudioLevels(float pAudioLevel);
    public delegate void ReportRecordingTime(int pRecordingTimeInSeconds); 
}
