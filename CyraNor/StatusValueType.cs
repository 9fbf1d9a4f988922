/*
 * Enumerates the kinds of status value, numbered implicitly from TempEngine (0) to
 * ThrottleBodyAirMassFlow (20). The commented block continues from 21. Adding or reordering
 * members renumbers every later member, which changes any stored or cast numbers.
 */
using System;

namespace CyraNor
{
    public enum StatusValueType
    {
        TempEngine,
        TempExhaust,
        TempIntake,
        Pressure,
        Rpm,
        Throttle,
        Afr,
        EcuPower,
        HeaterCurrent,
        HeaterVoltage,
        DtcCode,
        Egt,
        IgnitionAngle,
        Timestamp,
        NoiseLevel,
        Memory,
        FuelPressure,
        PedalPosition,
        VehicleSpeed,
        Sensor2,
        ThrottleBodyAirMassFlow,

        //additional values for 2-cylinder ECU files
        IgnitionAngleOutputCylinder1,
        IgnitionAngleOutputCylinder2,
        IgnitionAngleOutputCylinder3,
        OptimumIgnitionAngle,
        BasicIgnitionAngle,
        DesiredIgnitionAngleAfterTorqueIntervention,
        RelativeAirCharge,
        DesiredLambda,
        AntiKnockControlIgnitionAngleOffsetCylinder1,
        AntiKnockControlIgnitionAngleOffsetCylinder2,
        AntiKnockControlIgnitionAngleOffsetCylinder3,
        MassFuelFlowInjected,
        FuelInjectionTime1,
        FuelInjectionTime2
    }
}
