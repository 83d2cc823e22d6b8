/*
 * Declares an AbstractNativeAd subclass that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.Events;


public class FacebookNativeAd : AbstractNativeAd 
{
	
}
