// Specifikation för vilken period man vill använda i sin beräkning.

namespace Draravo
{
	public class Specpaket
	{
		/// <summary>
		/// Chooses which dimension the spec string refers to; each member has an explicit value
		/// from 0 to 3.
		/// </summary>
		public enum DIM {DIM_HUVUDKONTO=0,DIM_KST=1,DIM_PROJ=2, DIM_EGFORVARV=3};
		public Draravo.CommonTypes.Manad startmanad;
		public Draravo.CommonTypes.Manad slutmanad;
		public System.DateTime startdatum;
		public System.DateTime slutdatum;
		/// <summary>
		/// Each flag is true when its date equals the matching StartDatum or SlutDatum of its
		/// Manad.
		/// </summary>
		public bool startgrens = false;
		public bool slutgrens = false;
		public DIM dimension; // tillåtna dimensioner för ange.
		public string spec; // innehåller den specifikation som anges

		// skapar ett tomt speccpaket, måste specas.
		public Specpaket(DIM dim) // dimension sätts i konstruktorn, går ej ändra efter det.
			{
				this.dimension = dim;
				this.spec = null;
			}

		// metoderna för att skapa ett perioduttag:
		public void SettPeriodintervall(Draravo.CommonTypes.Manad startman,Draravo.CommonTypes.Manad slutman)
			{
				// The dates come from the months' own boundaries, so both flags are set true
				// without checking.
				startmanad = startman;
				slutmanad = slutman;
				startdatum = startman.StartDatum;
				slutdatum = slutman.SlutDatum;
				startgrens = true;
				slutgrens = true;
			}
		public void SettPeriod(Draravo.CommonTypes.Manad manad)
			{
				startmanad = manad;
				slutmanad = manad;
				startdatum = manad.StartDatum;
				slutdatum = manad.SlutDatum;
				startgrens = true;
				slutgrens = true;
			}
		public void SettDatumintervall(System.DateTime startdat, System.DateTime slutdat)
		{
			startmanad = new Draravo.CommonTypes.Manad(startdat);
			slutmanad = new Draravo.CommonTypes.Manad(slutdat);
			startdatum = startdat;
			slutdatum = slutdat;
			// The two flags are decided independently, so an interval can start on a month
			// boundary and end mid-month.
			if (startmanad.StartDatum == startdat) startgrens = true;
			else startgrens = false;
			
			if (slutmanad.SlutDatum == slutdat) slutgrens = true;
			else slutgrens = false;
			
		}

		/// <summary>
		/// A single date becomes a one-day interval, so both flags are true only if that Manad's
		/// StartDatum and SlutDatum are the same date.
		/// </summary>
		public void SettDatum(System.DateTime datum)
		{
			startmanad = new Draravo.CommonTypes.Manad(datum);
			slutmanad = new Draravo.CommonTypes.Manad(datum);
			startdatum = datum;
			slutdatum = datum;
			if (startmanad.StartDatum == datum) startgrens = true;
			else startgrens = false;
			
			if (slutmanad.SlutDatum == datum) slutgrens = true;
			else slutgrens = false;

		}
		/// <summary>
		/// Copies every field, including dimension and spec, so the copy's period can be changed
		/// through the Sett methods without changing the source.
		/// </summary>
		public Specpaket(Specpaket other) // Kopieringskonstruktor.
		{
			this.startmanad = other.startmanad;
			this.slutmanad = other.slutmanad;
			this.startdatum = other.startdatum;
			this.slutdatum = other.slutdatum;
			this.startgrens = other.startgrens;
			this.slutgrens = other.slutgrens;
			this.dimension = other.dimension;
			this.spec = other.spec;
		}

	}
}
