/*
 * Extension methods that drive a legacy Animation clip by hand, sampling it at a chosen time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public static class AnimationExtensions {
	//usage: StartCoroutine(_animation.PlayRoutine( "wait", -1.0f) );
	public static IEnumerator PlayRoutine( this Animation anim, string animationName, float speed ){
		bool isPlaying = true;
		float lastTime = Time.realtimeSinceStartup;	
		float progressTime = 0.0f;
		AnimationState state = anim[ animationName ];
		state.speed = speed;			
		if( speed < 0.0f ) state.normalizedTime = 1.0f; else state.normalizedTime = 0.0f;
		progressTime = state.time;
		anim.Play( state.name );	
		while( isPlaying ){
			float deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			progressTime += deltaTime * state.speed;
			state.time = progressTime;
			anim.Sample();
			if( (state.wrapMode != WrapMode.Loop) && (state.wrapMode != WrapMode.PingPong) && ( (state.time > state.length) || (state.time < 0.0f) ) ){ 
				isPlaying = false;
			}
			yield return 0;
		}
	}
	
	/// <summary>
	/// Freezes the clip at a normalized time between 0 and 1 by setting its speed to zero and
	/// sampling once.
	/// </summary>
	public static void SetAnimationTime( this Animation anim, string animationName, float normalizedTime){
		AnimationState state = anim[ animationName ];
		state.speed = 0.0f;
		state.normalizedTime = normalizedTime;
		anim.Play( state.name );
		anim.Sample();
	}
}
