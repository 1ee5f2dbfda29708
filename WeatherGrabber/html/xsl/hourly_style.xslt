<?xml version="1.0" encoding="utf-8"?>
<!-- The next 24 hours (hbhf=24) of one place. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/weather">
    <html>
      <head><title>Hourly Forecast</title></head>
      <body style="font-family: Verdana; font-size: 10pt">
        <h3><xsl:value-of select="loc/dnam" /></h3>
        <table>
          <tr><th>Hour</th><th>Temp</th><th>Feels</th><th>Conditions</th><th>Precip</th><th>Humidity</th><th>Wind</th></tr>
          <xsl:for-each select="hbhf/hour">
            <tr>
              <td><xsl:value-of select="@c" />:00</td>
              <td><xsl:value-of select="tmp" />&#176;<xsl:value-of select="/weather/head/ut" /></td>
              <td><xsl:value-of select="flik" />&#176;<xsl:value-of select="/weather/head/ut" /></td>
              <td><xsl:value-of select="t" /></td>
              <td><xsl:value-of select="ppcp" />%</td>
              <td><xsl:value-of select="hmid" />%</td>
              <td><xsl:value-of select="wind/s" />&#160;<xsl:value-of select="/weather/head/us" /></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
