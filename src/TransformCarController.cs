/*
 * Drives a car by setting its transform directly each time Move is called, with no physics step:
 * speed, steering, distance, gear and side sparks are worked out in that order, then TransformCar
 * writes the stored position and rotation. The methods share velo, carPosition, CarRotation and
 * gear, and the engine and idle audio state. Start must run first, because it caches the starting
 * position and the AudioSource components that the sound methods use. Speed changes by fixed steps
 * per call rather than per second, so how fast the car speeds up depends on how often Move runs.
 */
using UnityEngine;
using System;
/******************************************************************
*********** This is the core of the car gameplay *****************
*********** This script transforms the car Position *************
******************************************************************/

public class TransformCarController : MonoBehaviour {

    
    /// <summary>
    /// Euler angles applied in TransformCar; x is the nose tilt from accelerating and gear changes,
    /// y is set by steering, and z is forced to 0 on every speed update.
    /// </summary>
    public Vector3 CarRotation;
    public float MaxSpeed;
    public float MinSpeed;
    public float MaxSteer ;
    public Vector3 StartPosition;
    public bool isBraking = false;
    public bool isGearChanging = false;
    public int gear = 0;
    /// <summary>
    /// Forward distance added to z on each Move call, so it is a distance per call, not per second.
    /// </summary>
    public float velo;
    /// <summary>
    /// Gear thresholds read at indexes 1 to 4 and expected in ascending order; the array needs at
    /// least five elements, and index 0 is never read.
    /// </summary>
    public float[] gearValues;
    public float brakeValue = 0.01f;
    public float health;
    public bool isDestroyed = false;

    public GameObject sparkLeft;
    public GameObject sparkRight;
    public GameObject centerFrontSpark;
    public GameObject leftFrontSpark;
    public GameObject rightFrontSpark;


    /// <summary>
    /// Largest z reached so far; it starts at 0, so negative z is never recorded.
    /// </summary>
    public float distanceCovered;
    public float radius = 5f;
    public float power = 10f;
    /// <summary>
    /// Target position built up during a Move call and written to the transform at the end of it.
    /// </summary>
    private Vector3 carPosition ;
    AudioSource[] audioSources;
    public bool isTimerActive = false;

    private AudioSource engineSound;
    private AudioSource brakeSound;
    private AudioSource carIdleSound;

    /// <summary>
    /// Speed at or above which braking plays the brake sound; Start sets it to half of MaxSpeed.
    /// </summary>
    private float brakeSoundSpeed;
    /// <summary>
    /// Tracks whether the engine clip has been started, so Play is not repeated and the idle clip
    /// is swapped in only once.
    /// </summary>
    private bool isEngineSoundStarted = false;

    public GameObject tireFrontLeftSmoke1;
    public GameObject tireFrontLeftMud1;
    public GameObject tireFrontLeftSpark1;
    public GameObject tireFrontLeftDust1;
    public GameObject tireFrontLeftIce1;

    public GameObject tireFrontRightSmoke1;
    public GameObject tireFrontRightMud1;
    public GameObject tireFrontRightSpark1;
    public GameObject tireFrontRightDust1;
    public GameObject tireFrontRightIce1;

    public GameObject tireBackLeftSmoke1;
    public GameObject tireBackLeftMud1;
    public GameObject tireBackLeftSpark1;
    public GameObject tireBackLeftDust1;
    public GameObject tireBackLeftIce1;

    public GameObject tireBackRightSmoke1;
    public GameObject tireBackRightMud1;
    public GameObject tireBackRightSpark1;
    public GameObject tireBackRightDust1;
    public GameObject tireBackRightIce1;

    public GameObject boostFlashLeft;
    public GameObject boostFlashRight;

    public GameObject smokeCar;
    public GameObject crashSparksCar;

    public GameObject glassBreaksnd;




    public void Start()
    {
        carPosition = transform.position;

        StartPosition = transform.position ;

        health = 100f;

        distanceCovered = 0f;

        // Indexes 0, 2 and 3 are used, so the object needs at least four AudioSource components;
        // the one at index 1 is not cached.
        audioSources = GetComponents<AudioSource>();

        engineSound = audioSources[0];
      
        
        brakeSound = audioSources[2];
        carIdleSound = audioSources[3];

        brakeSoundSpeed = MaxSpeed / 2;

        engineSound.volume = 1.5f;  
    }


/***********************************************************
******** This is where transform center recive input ********
***********************************************************/
    public void Move(float steerInput, float accelBrakeInput) {
        
        // Steering runs after speed because CalculateSpeed resets CarRotation.y to 0 and steering
        // then replaces it; a destroyed car keeps zero yaw. Distance and sparks read
        // transform.position before TransformCar runs, so they see the previous call's position.
        CalculateSpeed(accelBrakeInput);
        
        if (!isDestroyed)
            CalculateSteering(steerInput);

        CalculateDistance();

        CalculateGear();

        CalculateSparks();

        TransformCar();

    }

/*********************************************************
*********** Distance Traveled by the car *****************
*********************************************************/
    public void CalculateDistance() {
        if (transform.position.z >= distanceCovered) {
            distanceCovered = transform.position.z;
        }
    }

/*********************************************************
*********  Speed calculation of the Car *******************
*********************************************************/

    public void CalculateSpeed(float accelBrakeInp)
    {   
        if(!isDestroyed){
            // Inputs from 0 up to 0.01 skip this branch and fail the == 0 test as well, so they
            // are handled as braking. Each accelerating call also calls addsound twice, so engine
            // pitch rises 0.0016 per call.
            if (accelBrakeInp > (0.01))
            {
                isBraking =false;            
                addsound();
                if (velo < MaxSpeed)
                {
                    // The step can overshoot by less than 0.002; for example, MaxSpeed 1.0 with
                    // velo 0.999 gives 1.001.
                    velo = velo + 0.002f;
                }
                    addsound();
            }

            /***********************************************************
            ************* IF NO INPUT IS APPLIED ***********************
            ***********************************************************/

            else if (accelBrakeInp == 0) {
                isBraking = false;
                // With no input, velo falls toward MinSpeed and then goes back up, so it moves
                // around MinSpeed in steps of 0.002.
                if (velo > MinSpeed)
                {
                    velo = velo - 0.002f;
                    lesssound();
                }
                else
                    velo = velo + 0.002f;

                addsound();
            }


            /*********************************************************
            ************* If braking is pressed **********************
            *********************************************************/
            else
            {
                
                isBraking = true;

                // Braking stops once velo is no longer above MinSpeed, so it can end up to one
                // brakeValue below it.
                if (velo > (MinSpeed) )
                {
                    velo = velo - brakeValue;
                    lesssound();
                }
            }

/*************************************************************
************ Rotate the car according to its status *********
*************************************************************/
            if (accelBrakeInp > 0.16)
            {
                // While pressing hard, the nose tilts 0.2 per call from 0 down to about -1.6, the
                // first value that fails the > -1.5 test.
                if (CarRotation.x > -1.5f)
                {
                    CarRotation.x = CarRotation.x - 0.2f;
                }
            }
            else  if(CarRotation.x < 0)
            {
                // Otherwise the tilt recovers 0.2 per call while negative; from the -0.75 gear
                // jolt it goes -0.55, -0.35, -0.15, then stops at 0.05.
                CarRotation.x = CarRotation.x + 0.2f;
            }

            carPosition.z = carPosition.z + velo;
        }

        /////////////when destroyed the speed slows gradually/////////////
      else{
            if(velo > 0){
                // Math.Max brings the speed to exactly 0 instead of letting it go negative.
                velo = Math.Max(velo - 0.002f, 0f);
            }
            carPosition.z = carPosition.z + velo ;
            // Clearing the flag makes addsound start the engine clip again if it is called later.
            isEngineSoundStarted=false;
        }

        // Height is held at the starting y, so vertical movement from collisions is overwritten on
        // the next call.
        carPosition.y = StartPosition.y;
        CarRotation.y = 0f;
        CarRotation.z = 0f;


    }


    /*********************************************************
    *********   Steering calculation *************************
     ********************************************************/
    public void CalculateSteering(float steerInp)
    {
        // Sideways offset is taken from the current transform and scaled by deltaTime; with
        // steerInp 1, deltaTime 0.02 and MaxSteer 10, x moves 0.18.
        carPosition.x = transform.position.x + ((steerInp * 0.9f) * Time.deltaTime  *  MaxSteer);
        // The deltaTime term is added even with no steering, so with the numbers above the yaw is
        // 0.2 degrees, not 0.
        CarRotation.y = ( steerInp * 9) +  ( Time.deltaTime * MaxSteer);
    }


    /*********************************************************
      ********* Setting gear value ***************************
     ********************************************************/
    public void CalculateGear()
    {
        // Thresholds are checked from highest to lowest, and pitch is set only when the gear
        // changes. Because gear starts at 0, the first call always changes to some gear.
        if (velo > gearValues[4])
        {
            if (gear != 5)
            {
                ChangeGear(5);
                engineSound.pitch = 1.2f;
            }
        }
        else  if (velo > gearValues[3])
        {
            if (gear != 4)
            {
                ChangeGear(4);
                engineSound.pitch = 1.15f;
            }
        }
        else  if (velo > gearValues[2])
        {
            if (gear != 3)
            {
                ChangeGear(3);
                engineSound.pitch = 1.1f;
            }
        }
        else  if (velo > gearValues[1])
        {
            if (gear != 2)
            {
                ChangeGear(2);
                engineSound.pitch = 1.05f;
            }
        }
        else
        {
            if (gear != 1)
            {
                ChangeGear(1);
                engineSound.pitch = 1.0f;
            }
        }  
    }

/* *****************************************************************
* Changing the gear involves the motions of the car forward and back **
*******************************************************************/
    public void ChangeGear(int gearVal)
    {

        // Sets isGearChanging now and clears it 0.15 seconds later through the scheduled
        // GearChangedEffect.
        Invoke("GearChangingEffect", 0);

        gear = gearVal;

        // Tilts the nose up as a shift jolt; CalculateSpeed then eases the tilt back, or pushes it
        // further while input stays above 0.16.
        CarRotation.x = -0.75f;

        Invoke("GearChangedEffect", 0.15f);



    }


 /****************************************************************
 * This effect is called when the gear is changing and changeover * 
 *******************************************************************/
    public void GearChangingEffect()
    {

        isGearChanging = true;

    }

    public void GearChangedEffect()
    {

        isGearChanging = false;
    }


/********************************************************
************ Sparks are calulated here ******************
*******************************************************/
    public void CalculateSparks() {  

        /*************** Sparks are applicable only when the car is not destroyed ***********/
        if (!isDestroyed)
        {

            /******************* Check the position of the car and spawn the sparks according ***********/
            if (transform.position.x > 3.5f)
            {

                // An x position beyond 3.5 either way counts as touching a side of the road.
                sparkRight.SetActive(true);
                StartTireBackRightSpark();

            }
            else if (transform.position.x < -3.5f)
            {

                sparkLeft.SetActive(true);
                StartTireBackLeftSpark();
            }

            /*********** No sparks if the car is in middle of the road ***********/
            else
            {

                // The Stop methods do nothing once health is below 20, so the tire effects and car
                // smoke stay on.
                sparkRight.SetActive(false);
                sparkLeft.SetActive(false);
                StopTireBackLeftSpark();
                StopTireBackRightSpark();
            }
        }

        /********************* No sparks if the car is destroyed ************************/

        else {
            sparkRight.SetActive(false);
            sparkLeft.SetActive(false);
            StopTireBackLeftSpark();
            StopTireBackRightSpark();

        }


    }


   /********************************
     Transform the car according to the variables set **
     ******************************/
    public void TransformCar() {

        // Applies the position and tilt built up by the other steps in this call.
        transform.position = carPosition ;
        transform.localRotation = Quaternion.Euler(CarRotation);
    
    }

    public void addsound(){  // to increase sound velocity

        // Pitch climbs 0.0008 per call up to about 1.4 outside first gear. isEngineSoundStarted
        // stops Play from restarting the clip on every call.
        if(engineSound.pitch<=1.4 && gear!=1)
        {
            engineSound.pitch+=0.0008f;

            if(!isEngineSoundStarted){

                engineSound.mute = false;

                engineSound.Play();
            }




            carIdleSound.mute = true;
            engineSound.mute = false;
            isEngineSoundStarted=true;
        }
        else if(gear >= 3)
        {  
            if(!isEngineSoundStarted){
                engineSound.Play();
                isEngineSoundStarted = true;
            }
            engineSound.mute = false;
            carIdleSound.mute = true;
            
        }
        else{
            // First gear, or a pitch above 1.4 in gear 0 or 2, falls back to the idle clip, which
            // is restarted only when the engine had been playing.
            engineSound.pitch = 1f;
            if(isEngineSoundStarted){
                carIdleSound.pitch = 1.2f;
                carIdleSound.Play();
                isEngineSoundStarted=false;
                engineSound.mute = true;
            }
            carIdleSound.mute = false;


        }

        
    }



    public void lesssound(){  // To reduce velocity of sound
        // The brake sound needs both braking and a speed of at least half MaxSpeed; calls made
        // while coasting never set isBraking, so they play nothing.
        if(velo >= brakeSoundSpeed)
        {
            
            if(isBraking && !brakeSound.isPlaying)
            {
                brakeSound.Play();
            }
        }
        
        // Pitch falls 0.009 per call while at or above 1.1, so from 1.2 it settles just below 1.1.
        if(engineSound.pitch >= 1.1f) engineSound.pitch-=0.009f;
    }

    void OnCollisionEnter(Collision coll) { 

        // Any collider whose name contains "Player" gets an upward push of 15 force units; a
        // Rigidbody on this object is required.
        if (coll.collider.name.Contains("Player"))
        { 
            float upwardsModifier = 15.0f;
            GetComponent<Rigidbody>().AddForce(Vector3.up * upwardsModifier);
        }
    }
    public void StartTireBackLeftSpark()
    {
        // Both rear sides share smokeCar, so stopping either side turns off the smoke for both.
        tireBackLeftSmoke1.SetActive(true);
        tireBackLeftMud1.SetActive(true);
        tireBackLeftSpark1.SetActive(true);
        tireBackLeftDust1.SetActive(true);
        tireBackLeftIce1.SetActive(true);

        smokeCar.SetActive(true);
    }

    public void StopTireBackLeftSpark()
    {
        // Below 20 health the effects are left on, so smoke shows on a damaged car.
        if (health >= 20)
        {
            tireBackLeftSmoke1.SetActive(false);
            tireBackLeftMud1.SetActive(false);
            tireBackLeftSpark1.SetActive(false);
            tireBackLeftDust1.SetActive(false);
            tireBackLeftIce1.SetActive(false);

            smokeCar.SetActive(false);
        }
    }
    public void StartTireBackRightSpark()
    {
        tireBackRightSmoke1.SetActive(true);
        tireBackRightMud1.SetActive(true);
        tireBackRightSpark1.SetActive(true);
        tireBackRightDust1.SetActive(true);
        tireBackRightIce1.SetActive(true);

        smokeCar.SetActive(true);
    }

    public void StopTireBackRightSpark()
    {
        if (health >= 20)
        {
            tireBackRightSmoke1.SetActive(false);
            tireBackRightMud1.SetActive(false);
            tireBackRightSpark1.SetActive(false);
            tireBackRightDust1.SetActive(false);
            tireBackRightIce1.SetActive(false);

            smokeCar.SetActive(false);
        }
    }
}
