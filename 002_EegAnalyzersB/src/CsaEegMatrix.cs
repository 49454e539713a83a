using System;
using System.Collections.Generic;

using FenreLin.BData;

namespace EegAnalyzersB
{
  /// <summary>
  /// Sizes a per-channel spectral matrix: one row per checked channel, one column per FFT point,
  /// with per-channel time and frequency steps.
  /// </summary>
  public class CsaEegMatrix : EegMatrix
  {
    private const int c_maxFreqRangeHz = 30;
    private const int c_numberOfPointsInFFT = 128;

    public int MaxFreqRangeHz
    {
      get { return m_maxFreqRangeHz; }
      set
      {
        // Zero means use the 30 Hz default; the FFT length is then recomputed, so this setter must
        // run before NumberOfSecondsForFFT is set.
        if (value != 0)
          m_maxFreqRangeHz = value;
        else
          m_maxFreqRangeHz = c_maxFreqRangeHz;

        // Points = seconds * 2 * max frequency, i.e. sampling at the Nyquist rate; e.g. 2 s at 30
        // Hz gives 120, rounded up to 128.
        if(m_numberOfSecondsForFFT != 0)
          m_numberOfPointsInFFT = m_numberOfSecondsForFFT * m_maxFreqRangeHz * 2;
        else
          m_numberOfPointsInFFT = c_numberOfPointsInFFT;
        // round up to power of 2
        m_numberOfPointsInFFT = (int)Math.Pow(2, (int)Math.Ceiling(Math.Log(m_numberOfPointsInFFT, 2.0)));

      }
    }

    public CsaEegMatrix(FenreLin.BData.DataBuffer eegBuffer, ExamTechInfo examTechInfo, int numberOfSecondsForFFT, int maxFreqRangeHz, bool useAverage)
      : base(eegBuffer)
    {
      // Order matters: the frequency range is set first so the seconds setter below sizes the FFT
      // with the final range.
      if (maxFreqRangeHz != 0)
          MaxFreqRangeHz = maxFreqRangeHz;
        else
          MaxFreqRangeHz = c_maxFreqRangeHz;

        // With no seconds given, seconds are derived from the default point count; e.g. 128 / 60
        // gives 2 by integer division, which then makes 120 points, rounded up to 128. Above 64 Hz
        // the division gives 0, so at least 1 second is taken.
        if (numberOfSecondsForFFT != 0)
            NumberOfSecondsForFFT = numberOfSecondsForFFT;
        else
            NumberOfSecondsForFFT = Math.Max(1, NumberOfPointsInFFT / (MaxFreqRangeHz * 2));

        // One row per entry of chChecked, and row i reads DataChannels[i], so the buffer must hold
        // at least that many channels.
        int rows = examTechInfo.chChecked.Length;
        int columns = NumberOfPointsInFFT;
        SetSize(rows, columns);

        // Extraction advances by one FFT window, so successive windows do not overlap.
        ExtractStepSec = NumberOfSecondsForFFT;
        m_freqSteps = new float[rows];

        for (int i = 0; i < rows; i++)
        {
            double sr = ((List<DataChannel>)m_eegBuffer.DataChannels)[i].SampleRate;
            if (useAverage)
            {
                // Averaging factor that reduces the sample rate to about twice the max frequency;
                // e.g. 256 Hz with 30 Hz gives 4, a time step of 1/64 s and a frequency step of
                // 256 / (128 * 4) = 0.5 Hz. A rate below twice the max frequency is not averaged.
                m_movingAvg[i] = Math.Max(1, (int)(sr / (MaxFreqRangeHz * 2)));
                m_timeSteps[i] = (float)(m_movingAvg[i] / sr);
                m_freqSteps[i] = (float)(sr / (NumberOfPointsInFFT * m_movingAvg[i]));
            }
            else
            {
                // Without averaging, data is taken as already at twice the max frequency; e.g. 30
                // Hz with 128 points gives 60 / 128 = 0.46875 Hz per bin.
                m_timeSteps[i] = (float)(1.0 / ((float)MaxFreqRangeHz * 2.0));
                m_freqSteps[i] = (float)((float)MaxFreqRangeHz * 2.0 / NumberOfPointsInFFT);
            }
        }
    }

    private int m_maxFreqRangeHz = c_maxFreqRangeHz;
    private int m_numberOfPointsInFFT = c_numberOfPointsInFFT;
    private int m_numberOfSecondsForFFT;
    public int NumberOfPointsInFFT { get { return m_numberOfPointsInFFT; } }
    public int NumberOfSecondsForFFT
    {
      get { return m_numberOfSecondsForFFT; }
      set
      {
        m_numberOfSecondsForFFT = value;

        if (m_numberOfSecondsForFFT != 0)
          m_numberOfPointsInFFT = m_numberOfSecondsForFFT * m_maxFreqRangeHz * 2;
        else
          m_numberOfPointsInFFT = c_numberOfPointsInFFT;

        // round up to power of 2
        m_numberOfPointsInFFT = (int)Math.Pow(2, (int)Math.Ceiling(Math.Log(m_numberOfPointsInFFT, 2.0)));
      }
    }
    protected float [] m_freqSteps;
    public float[] FreqSteps { get { return m_freqSteps; } }
  }
}
