#region Using directives
using System;
#endregion

public class CTsFileUtils
{
	public CTsFileUtils()
	{
	}

	/////////////////////////////////////////////////////////////////////
	//  Private stuff
	private const Int64 PCR_RANGE = (1L << 33) * 300;
	private const Int64 PCR_HALFRANGE = (1L << 32) * 300;

	private class PidPcrInfo
	{
		public Int32 m_FirstPckCnt;
		public Int64 m_FirstPcrVal;
		public Int32 m_LastPckCnt;
		public Int64 m_LastPcrVal;
		public double m_AvgTsRate;
		public double m_MinTsRate;
		public double m_MaxTsRate;
		public bool m_Valid;
	}

	private static Int32 TpGetPid(byte[] buf, Int32 bufIdx)
	{
		return ((buf[bufIdx + 1] & 0x1F) << 8) + buf[bufIdx + 2];
	}

	private static bool TpHoldsPcr(byte[] buf, Int32 bufIdx)
	{
		if ((buf[bufIdx + 3] & 0x20) == 0)
			return false;
		if (buf[bufIdx + 4] == 0)
			return false;
		return ((buf[bufIdx + 5] >> 4) & 0x01) != 0;
	}
	
	private static bool TpDiscInd(byte[] buf, Int32 bufIdx)
	{
		if ((buf[bufIdx + 3] & 0x20) == 0)
			return false;
		if (buf[bufIdx + 4] == 0)
			return false;
		return ((buf[bufIdx + 5] >> 7) & 0x01) != 0;
	}

	private static Int64 GetPcrFromTp(byte[] buf, Int32 bufIdx)
	{
		// Get PCR from TP
		bufIdx += 6;
		Int64 pcr = (Int64) (((uint) buf[bufIdx]) << 25);
		++bufIdx;
		pcr = (pcr | (buf[bufIdx] << 17));
		++bufIdx;
		pcr = (pcr | (buf[bufIdx] << 9));
		++bufIdx;
		pcr = (pcr | (buf[bufIdx] << 1));
		++bufIdx;
		byte b = buf[bufIdx];
		Int64 pcrVal = (b >> 7) | pcr;
		Int64 iMod300 = (buf[bufIdx + 1]) | ((b & 0x1) << 8);
		return (iMod300 + pcrVal * 300);        
	}

	// Small utility to round off the bitrate to 'nicer' rates
	public static Int32 MakeNiceRate(Int32 rate, Int32 devPpm)
	{
		// First try to round to Mbits
		Int32 niceRate = ((rate + 500000)/1000000) * 1000000;
		// Check
		double dev = 1.0 - (double)niceRate/(double)rate;
		double sevPpm = (double)(devPpm)/1000000.0 ;
		if (Math.Abs(dev) < sevPpm) 
			return niceRate;
		
		// Next, try to round to 100 kbits
		niceRate = ((rate + 50000)/100000) * 100000;
		// Check
		dev = 1.0 - (double)niceRate/(double)rate;
		if (Math.Abs(dev) < sevPpm) 
			return niceRate;

		// Next, try to round to 10 kbits
		niceRate = ((rate + 5000)/10000) * 10000;
		// Check
		dev = 1.0 - (double)niceRate/(double)rate;
		if (Math.Abs(dev) < sevPpm) 
			return niceRate;

		// Next, try to round to 1 kbits
		niceRate = ((rate + 500)/1000) * 1000;
		// Check
		dev = 1.0 - (double)niceRate/(double)rate;
		if (Math.Abs(dev) < sevPpm) 
			return niceRate;
		
		return rate;
	}

	/////////////////////////////////////////////////////////////////////
	//  METHODS
	public static bool Synchronise(byte[] buf, Int32 bufSize, ref Int32 pckSize, ref Int32 offset)
	{
		if (buf == null || bufSize < 816)
			return false;

		Int32 i, j, cnt = 0, tmp;

		bool doit = true;
		for(i=0; (doit==true && i<bufSize-816); i++)
		{
			if (buf[i] == 0x47)                          // found start packet
			{
				for (j=0; (doit==true && j<3); j++)      // check TS, M2TS and RS mux
				{
					// Init packet size
					if (j==0) pckSize = 188;
					else if (j==1) pckSize = 192;
					else pckSize = 204;

					tmp = pckSize;		                 // check if received data is in sync
					cnt = 1;                             // by checking next 4 packets
					while (i+tmp < bufSize && buf[i+tmp]==0x47)
					{
						++cnt;
						if(cnt == 4)                     // last packet of 4 received
						{	
							doit = false;
							offset = i;                  // set synchronisation start index
							break;
						}
						tmp += pckSize;
					}
				}
			}
		}
		return doit ? false : true;
	}

	public unsafe static bool EstimateTsRate(byte[] buf, Int32 bufSize, Int32 pckSize, Int32 offset, 
	                                         Int32* estTsRate, Int32* peakTsRate, bool* varTsRate)
	{
		*estTsRate = -1;
		*peakTsRate = -1;
		*varTsRate = false;

		PidPcrInfo[] pid = new PidPcrInfo[8192];
		Int32 i;
		for(i=0; i<8192; i++)
		{
			pid[i] = new PidPcrInfo();
			pid[i].m_FirstPckCnt = -1;
			pid[i].m_LastPckCnt = -1;
			pid[i].m_MaxTsRate = Int32.MinValue;
			pid[i].m_MinTsRate = Int32.MaxValue;
			pid[i].m_Valid = false;
		}

		// Find the PCR packets
		Int32 currIdx = offset, lastIdx = currIdx + pckSize;
		Int32 pcrCnt = 0;
		while (lastIdx <= bufSize)
		{
			// Synchronisation lost
			if (buf[currIdx] != 0x47)
				return false;

			// Check for discontinuity indicator bit
			if (TpDiscInd(buf, currIdx))
			{
				Int32 currPid = TpGetPid(buf, currIdx);
				pid[currPid].m_FirstPckCnt = -1;
				pid[currPid].m_LastPckCnt = -1;
				pid[currPid].m_MaxTsRate = Int32.MinValue;
				pid[currPid].m_MinTsRate = Int32.MaxValue;
			}
			if (TpHoldsPcr(buf, currIdx))
			{
				Int32 currPid = TpGetPid(buf, currIdx);
				Int64 currPcr = GetPcrFromTp(buf, currIdx);
				Int64 pcrDist; 

				PidPcrInfo p = pid[currPid];
				if (p.m_FirstPckCnt == -1)
				{
					p.m_FirstPckCnt = pcrCnt;
					pid[currPid].m_FirstPcrVal = currPcr;
				}
				else 
				{
					Int32 lastCnt = p.m_LastPckCnt;
					if (lastCnt != -1)
					{
						Int64 lastPcr = p.m_LastPcrVal;
						pcrDist = currPcr - lastPcr;
						if (pcrDist < 0) 
							pcrDist += PCR_RANGE;

						// Calculate Tx bitrate in bits per second
						double tsRate = (double)((pcrCnt - lastCnt)*pckSize*8) * 
							27000000.0 / (double)(pcrDist);
						
						// Min, max and avg values can only be updated with
						// valid rate values
						if (tsRate > 1e3 && tsRate < 1e9)  
						{
							pid[currPid].m_MinTsRate = Math.Min(p.m_MinTsRate, tsRate);
							pid[currPid].m_MaxTsRate = Math.Max(pid[currPid].m_MaxTsRate, tsRate);
						}
					}
					pid[currPid].m_LastPckCnt = pcrCnt;
					pid[currPid].m_LastPcrVal = currPcr;
				}
			}

			// Go to next packet
			++pcrCnt;
			currIdx = lastIdx;
			lastIdx += pckSize;
		}

		// Check enough info
		Int32 validCount = 0, varCount = 0;
		double avg=0, varMaxAvg=0;
		for(i=0; i<8192; i++)
		{
			PidPcrInfo p = pid[i];
			if (p.m_FirstPckCnt != -1 && p.m_LastPckCnt != -1)
			{
				Int32 nPcrPck = p.m_LastPckCnt - p.m_FirstPckCnt;
				Int64 pcrDist = p.m_LastPcrVal - p.m_FirstPcrVal;
				if (pcrDist < 0) 
					pcrDist += PCR_RANGE;
				
				double tsRate = (double)((nPcrPck*pckSize*8))*27000000.0/(double)(pcrDist);
				if (tsRate > 1e3 && tsRate < 1e9)  
				{
					p.m_Valid = true;
					pid[i].m_AvgTsRate = tsRate;
					if (p.m_MaxTsRate == Int32.MinValue)
						{p.m_MaxTsRate = tsRate; p.m_MinTsRate = tsRate;}
					avg += tsRate;
					p = pid[i];
					varMaxAvg += p.m_MaxTsRate;
					validCount ++;
					if (p.m_MaxTsRate/p.m_MinTsRate > 1.001)	    // min/max difference larger that 0.1 %
						varCount ++;
				}
			}
		}
		if (validCount == 0) 
			return false;

		// Set Tx TS rate variable tp true if at least half of the valid
		// PID rates have an avarage diviation of larger that 0.1%
		*varTsRate = (2 * varCount/validCount >= 1) ? true : false;	   

		// Determine peak (=max avg) bitrate
		*peakTsRate = (Int32) (varMaxAvg/validCount);
		*peakTsRate = MakeNiceRate(*peakTsRate, 1000);

		// Calculate bitrate averaged over all PIDs
		//		Repeat until avarage rate has stabilized...
		avg /= (double)validCount;
		Int32 k;
		for(k=0, i=0; i<8192; i++)
		{
			if (pid[i].m_Valid) {pid[k] = pid[i]; k++;}
		}
		Array.Resize(ref pid, validCount);

		double relDevAvg = 1.0;
		if (validCount > 2)		// No need to update with only 2 possible rates
		{
			while (relDevAvg > 1e-6)
			{
				relDevAvg = 0;
				Int32 maxIdx = -1;
				for(k=0; k<pid.Length; k++)
				{
					if (pid[k].m_Valid &&
						Math.Abs(1.0 - avg/pid[k].m_AvgTsRate) > relDevAvg)
					{
						relDevAvg = Math.Abs(1.0 - avg/pid[k].m_AvgTsRate);
						maxIdx = k;
					}				
				}
				if (maxIdx == -1)
					break;			// relDev = 0, no need to continue

				pid[maxIdx].m_Valid = false;
				--validCount;
				avg = 0;
				for(k=0; k<pid.Length; k++)
				{
					if (pid[k].m_Valid)
						avg += pid[k].m_AvgTsRate;
				}
				avg /= (double)validCount;
				if (validCount <= 2)
					break;		// No need to continue with only 2 possible rates
			}
		}

		avg = 0;
		for(k=0; k<pid.Length; k++)
		{
			if (pid[k].m_Valid)
				avg += pid[k].m_AvgTsRate;
		}
		*estTsRate = (Int32) (Math.Floor(avg/(double)(validCount)*(188.0/pckSize) + 0.5));
		*estTsRate = MakeNiceRate(*estTsRate, 2);		// Make estimated TS rate a 'nicer' value
		return true;
	}
}
