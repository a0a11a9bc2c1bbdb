/*
 * Forwards Animator state callbacks to the Basic_anim on the animated object's root. On entering a
 * state it sets the Animator's "Rand" float, tells the component which mode it is in, invokes the
 * configured start method by name and schedules Every_Start after a delay. Each update switches to
 * the make_update action and calls Every_Update, and exit invokes the exit method and then
 * Every_End. Every callback first looks up the component if it is unset.
 */
using System;
using UnityEngine;

public class start : StateMachineBehaviour
{
	
    public Basic_anim action;
    public float after=0f;
	public Basic_anim.Imake iam;
	public string choice;
	public int rand=0;
	public Basic_anim.EMenuMode make_start;
	public Basic_anim.EMenuMode make_update;
	public Basic_anim.EMenuMode make_exit;
	public string call_start=string.Empty;
	public string call_update=string.Empty;
	public string call_end=string.Empty;
	public bool resest_onetime;

	public  void Start () {
	
	}
	override public  void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
			
			    if(action==null){action=animator.gameObject.transform.root.GetComponent<Basic_anim>();}
			    // Random.Range with int arguments excludes the maximum, so rand+1 gives a whole
			    // number from 0 to rand; with rand 2 the float is 0, 1 or 2.
			    animator.SetFloat("Rand",UnityEngine.Random.Range(0,rand+1));
				action.make=iam.ToString();
				// Invoke finds the method by the enum value's name, so each EMenuMode member used
				// here needs a matching method on Basic_anim.
				action.Invoke(make_start.ToString(),0f); 
				// Clearing onetime here happens before Every_Start, which is only scheduled on the
				// next line.
				if(resest_onetime)action.onetime=false;
				action.Invoke("Every_Start",after); 
				Debug.Log("OnSTate "+make_start.ToString());

    }


    override public  void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
	
			    if(action==null){action=animator.gameObject.transform.root.GetComponent<Basic_anim>();}
				action.change_action(make_update.ToString()); 
				action.Every_Update();
    }
	
    override public  void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
	
	    if(action==null){action=animator.gameObject.transform.root.GetComponent<Basic_anim>();}
		action.Invoke(make_exit.ToString(),0f); 
				action.Every_End();
		
	}

  override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
	  
	    if(action==null){action=animator.gameObject.transform.root.GetComponent<Basic_anim>();}
    }

  override public void OnStateIK (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
	  
	    if(action==null){action=animator.gameObject.transform.root.GetComponent<Basic_anim>();}
    }
	
  override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash) 
  {
	  
	    if(action==null){action=animator.gameObject.transform.root.GetComponent<Basic_anim>();}
      action.OnStateMachineEnter(animator, stateMachinePathHash);
    }

  override public void OnStateMachineExit(Animator animator, int stateMachinePathHash) 
  {
	  
	    if(action==null){action=animator.gameObject.transform.root.GetComponent<Basic_anim>();}
    }
	

}
