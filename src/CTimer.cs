/// <summary>
/// Counts down a duration by the deltas passed to Update and reports the end two ways: IsDone stays
/// true afterwards, while IsJustDone fires once, because it resets both fields to -1.
/// </summary>
public class CTimer
{
	private float time;
	private float lastTime;
	private float totalTime;

	public CTimer()
	{
		time = 0;
		lastTime = -1;
		totalTime = 0;
	}

	public void SetCountDown(float _time)
	{
		time = _time;
		lastTime = time;
		totalTime = time;
	}

	public void Update(float dt)
	{
		lastTime = time;
		if (time > 0)
		{
			time -= dt;
		}
		else
		{
			time = -1;
		}
	}

	public bool IsDone()
	{
		if (time <= 0)
		{
			return true;
		}
		return false;
	}

	public bool IsJustDone()
	{
		// The second test catches SetCountDown(0), where no Update has yet moved time off zero.
		if ((time <= 0 && lastTime != time) || (lastTime == 0 && time == 0))
		{
            time = -1;
            lastTime = -1;
            return true;
		}
		return false;
	}

    public float GetPercent()
    {
        if(totalTime != 0)
        {
            // Fraction elapsed: 10 total with 2.5 left gives 0.75; no countdown set, or a finished
            // one, returns 1.
            return 1 - (System.Math.Max(time, 0) / totalTime);
        }
        return 1.0f;
    }
}
