using System.Collections.Generic;

public class LevelPlayerAndOneAiVsTwoAI : Level
{
    protected override void FillListTankTypes()
    {
        base.FillListTankTypes();

        AddAiToTeam(FirstTeamTanks);
        AddAiToTeam(SecondTeamTanks);
    }

    private void AddAiToTeam(List<Tank> team)
    {
        foreach (Tank tank in team)
        {
            if (tank != PlayerTank && !tank.IsAI)
            {
                AddAi(tank);
            }
        }
    }
}
