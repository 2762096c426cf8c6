/*
 * Represents one side in battle with a unique GUID token, an AI flag, a camp, a type, and its own
 * army and vision managers; the army manager is stamped with the same token.
 */
using System;

namespace HOT.Battle
{
    public class Lord
    {
        public string LordToken;
        public bool IsAI;
        public int Camp;

        public LordType LType;
        public ArmyManager ArmyMngr;
        public VisionManager VisionMngr;

        public Lord()
        {
            LordToken = System.Guid.NewGuid().ToString();//为便于连续测试
            IsAI = false;
            Camp = 0;
            ArmyMngr = new ArmyManager();
            ArmyMngr.LordToken = this.LordToken;

            VisionMngr = new VisionManager();
        }

        public void Destroy()
        {
            ArmyMngr.Destroy();
            VisionMngr.Destroy();
            // Because ArmyMngr is nulled here, Clear must not be called after Destroy.
            ArmyMngr = null;
        }

        public void Clear()
        {
            ArmyMngr.Clear();
            VisionMngr.ClearVision();
        }
    }

}
