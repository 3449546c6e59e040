/*
 * Pairs a Segment with an integer frac in a mutable struct that is copied by value.
 */
using UnityEngine;

public struct SegmentFrac
{
	public Segment segment;
    public int frac;

    public SegmentFrac(Segment segment, int frac) {
        this.segment = segment;
        this.frac = frac;
    }
}
